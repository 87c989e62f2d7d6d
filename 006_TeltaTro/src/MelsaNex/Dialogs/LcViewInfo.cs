/*
 * Holds the map collection for the object's lifetime; Dispose does nothing except pass the
 * disposal on to that collection.
 */
using TeltaTro.MelsaNex.Collections;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>The layer control's model: the open map windows.</summary>
    public class LcViewInfo : ModelBase
    {
        private readonly PropertyCollection<MapDefinition> _maps = new PropertyCollection<MapDefinition>();

        public PropertyCollection<MapDefinition> Maps { get { return _maps; } }

        public override void Dispose()
        {
            _maps.Dispose();
        }
    }
}
