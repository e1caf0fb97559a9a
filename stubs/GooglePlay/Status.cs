// Stand-in for Google Play services' Status (Com.Google.Android.Gms.Common.Api): only the type that src/com/Google names.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}
