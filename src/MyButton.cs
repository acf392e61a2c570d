public class MyButton : BaseClass {
}
