// Stand-in for the Java API types of the games sign-in plugin's wrappers: empty, as there is no JVM.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Result
    {
    }

    public class GoogleApiClient
    {
    }
}
