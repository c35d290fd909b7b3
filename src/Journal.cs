using System.Collections.Generic;
using System.Linq;

namespace Celeste.Mod.EllaFen { 

    //дневник - содержит список ходов
    internal class Journal {

        /// <summary>
        /// Consecutive turns on one axis merge into one move. F, F, F is stored as a single move
        /// with Rotates 3, written F'. A fourth F brings it back to 0 and removes the move.
        /// </summary>
        private List<JournalMove> list_moves;   //список ходов; вращения подряд по одной оси хранятся в одном ходе (F -> F -> F = F')

        //количество ходов - подсчёт зарегистрированных в дневнике
        public int GetCountMoves { get; private set; }  

        /// <summary>
        /// Turns on the same axis merge into the existing move, while GetCountMoves counts only
        /// moves whose axis is registered.
        /// </summary>
        public Journal() => list_moves = new List<JournalMove>();

        //стереть дневник - полностью обнуляем ему всё
        public void Clear() {
            list_moves.Clear();      
            GetCountMoves = 0;    
        }

        //вращения подряд по одной оси складываются в один ход
        public void AddMove(Axis axis, bool is_clockwise, bool is_short_name) {

            // Axes are compared by reference, so two Axis objects with the same description still
            // produce separate moves. After a move cancels out, the move before it is last again,
            // so in R F F' R the two Rs merge.
            if (list_moves.Count == 0 || list_moves.Last().GetAxis != axis)  //если последнего хода нет или он связан с другой осью, добавить новый ход
                list_moves.Add(new JournalMove(axis, is_short_name));       

            //просто ссылка на ход, к чему мы добавляем вращения
            JournalMove move = list_moves.Last();   

            //добавить вращение
            move.AddRotate(is_clockwise);    

            //если вращения по одной оси компенсировали друг друга, ход удаляется
            if (move.Rotates == 0) list_moves.Remove(move); 

            //пересчитать количество ходов, которые регистрируются в дневнике
            GetCountMoves = list_moves.Count(t=>t.isRegisteredInJournal);
        }

        //без axis
        public void AddMove(JournalSessionMove move) {
            // Restored moves are never merged and carry no axis. GetLastAxis then returns null,
            // and no later AddMove with an axis can extend them.
            list_moves.Add(new JournalMove(move));  //добавить новую перестановку
            GetCountMoves = list_moves.Count(t => t.isRegisteredInJournal);
        }

        //получить ось последнего хода
        public Axis GetLastAxis() => list_moves.Count == 0 ? null : list_moves.Last().GetAxis;

        //функции, связанные с листом
        public List<JournalMove> GetListMoves => list_moves;
    }
}
