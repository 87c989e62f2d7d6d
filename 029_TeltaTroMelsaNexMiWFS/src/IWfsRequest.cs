/*
 * Exposes a request's GET and POST URLs and its WfsCommunicate.
 */
namespace TeltaTro.MelsaNex.MiWFS
{
    public interface IWfsRequest
    {
        string GetUrl { get; }
        string PostUrl { get; }
        WfsCommunicate WfsCommunicate { get; }
    }
}
