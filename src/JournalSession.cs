using System.Collections.Generic;

namespace Celeste.Mod.EllaFen {
    //класс, содержащий journal, записанный в ходе сессии. Хранится в сейве посессионно
    public class JournalSession {

        /// <summary>
        /// Settable with a parameterless constructor, so the list can be written to and restored
        /// from the session save.
        /// </summary>
        public List<JournalSessionMove> GetListMoves { get; set; } //список ходов

        public JournalSession() => GetListMoves = new List<JournalSessionMove>(); 

        //записать ход
        internal void AddMove(JournalMove move) => GetListMoves.Add(new JournalSessionMove{Description = move.Description,  isRegisteredInJournal=move.isRegisteredInJournal});
    }

    /// <summary>
    /// Stores only the text and the counting flag. No axis is kept, so restored moves cannot be
    /// merged again.
    /// </summary>
    public class JournalSessionMove
    {
        public string Description { get; set; }
        public bool isRegisteredInJournal { get; set; }
    }
}
