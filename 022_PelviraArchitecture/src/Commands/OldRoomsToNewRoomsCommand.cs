using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Resources = Pelvira.Architecture.Properties.Resources;

namespace Pelvira.Architecture.Commands
{
    /// <summary> Команда convertToRooms: преобразует помещения старого вида в новые. </summary>
    public static class OldRoomsToNewRoomsCommand
    {
        /// <summary>
        /// Rooms of the old kind are area objects (McSquare) that are not rooms yet: each selected
        /// one is replaced by a room (McRoom) with its contours, on its layer, with its colour, line type and weight.
        /// Other selected objects are left as they are.
        /// </summary>
        public static void OldRoomsToNewRooms()
        {
            foreach (McObjectId id in McObjectManager.SelectObjects(Resources.SelectObjectsToConvert_Prompt))
            {
                var old = McObjectManager.GetObject(id) as McSquare;
                if (old == null || old is McRoom)
                    continue;
                McDbEntity oldDb = old.DbEntity;

                var room = new McRoom();
                foreach (LocationLoops loops in old.Loops)
                    room.Loops.Add(new LocationLoops(loops));
                McDbEntity newDb = room.DbEntity;
                newDb.Layer = oldDb.Layer;
                newDb.Color = oldDb.Color;
                newDb.LineTypeName = oldDb.LineTypeName;
                newDb.LineWeight = oldDb.LineWeight;
                if (newDb.AddToCurrentDocument())
                    oldDb.Erase();
            }
        }
    }
}
