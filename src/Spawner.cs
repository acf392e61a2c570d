public class Spawner : BaseClass {
}
