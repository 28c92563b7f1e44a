
/*
 * A static Initialize entry point whose body is empty, so calling it does nothing.
 */
namespace Grand_Class_Melee
{
    public static class NetworkManager
    {
        public static void Initialize()
        {
        }
    }
}
