// Stand-in for the Android runtime (Mono.Android): only the Java exception type that the app catches.
namespace Java.Lang
{
    public class Exception : System.Exception
    {
    }
}
