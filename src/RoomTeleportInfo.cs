using System.Collections;
using Monocle;

namespace Celeste.Mod.EllaFen {
    //the room named by an attribute of the map entity
    internal class RoomTeleportInfo {
        public string GetRoomName { get; private set; }

        public RoomTeleportInfo(EntityData data, string attr) => GetRoomName = data.Attr(attr, "");
    }

    //shows the dialogue, when there is one, then takes the player to the room
    internal class CutsceneRoomTeleport : Entity {
        private RoomTeleportInfo info;
        private string dialogue;

        public CutsceneRoomTeleport(RoomTeleportInfo info, string dialogue) {
            this.info = info;
            this.dialogue = dialogue;
            Add(new Coroutine(Cutscene()));
        }

        private IEnumerator Cutscene() {
            Level level = SceneAs<Level>();
            if (dialogue != "") yield return Textbox.Say(dialogue);
            level.TeleportTo(level.Tracker.GetEntity<Player>(), info.GetRoomName, Player.IntroTypes.Transition);
        }
    }
}
