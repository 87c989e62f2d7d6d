namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// The controller of a MapBasic window (MapBasicController), as its view holds it.
    /// </summary>
    public interface IMapBasicController
    {
    }
}
