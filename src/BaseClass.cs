using UnityEngine;

public class BaseClass : MonoBehaviour {
	public GameObject gc {
		get { return gameObject; }
	}
	
	public Transform tc {
		get { return transform; }
	}
	
	public BoxCollider2D bcc2d {
		get { return GetComponent<BoxCollider2D>(); }
	}
	
	public TextMesh txt {
		get { return GetComponent<TextMesh>(); }
	}
	
	public Animator anim {
		get { return GetComponent<Animator>(); }
	}
}
