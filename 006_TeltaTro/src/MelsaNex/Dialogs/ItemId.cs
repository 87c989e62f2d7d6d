using System;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// A row of the layer control: its map, and a layer (0 for the map's own row) or a group
    /// (a group id above 0; -1 for none).
    /// </summary>
    public class ItemId
    {
        public ItemId(UIntPtr mapId, int layerId, int groupId)
        {
            MapId = mapId;
            LayerId = layerId;
            GroupId = groupId;
        }

        public UIntPtr MapId { get; private set; }
        public int LayerId { get; private set; }
        public int GroupId { get; private set; }

        public bool IsGroup
        {
            get { return GroupId > 0; }
        }

        public override bool Equals(object obj)
        {
            var other = obj as ItemId;
            return other != null && other.MapId == MapId && other.LayerId == LayerId && other.GroupId == GroupId;
        }

        public override int GetHashCode()
        {
            return MapId.GetHashCode() ^ (LayerId * 397) ^ GroupId;
        }
    }
}
