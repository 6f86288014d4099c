// Stand-in for the platform's script API, written from the calls in the two scripts.
namespace Tickblaze.Scripts.Api.Enums
{
    public enum LineStyle
    {
        DottedPoint,
    }

    public enum OrderAction
    {
        Buy,
    }

    public enum OrderDirection
    {
        Long,
    }
}
