// Stand-in for the Adjust SDK (com.adjust.sdk): src only imports the namespace, so nothing is called.
namespace com.adjust.sdk
{
    public static class Adjust
    {
    }
}
