namespace Celeste.Mod.EllaFen { 

    //класс хода - направление и описание повторов одного и того же хода
    internal class JournalMove {

        public Axis GetAxis { get; set; }   //по какой грани происходит ход
        /// <summary>
        /// AddRotate keeps this in 0..RotatesMax-1.
        /// </summary>
        public int Rotates { get; set; }    //насколько повернута ось вращения (может быть 0,1,..,RotatesMax - 1)
        public int RotatesMax { get; set; } //максимальное количество поворотов
        public bool isShortName {get;set;}  //по необходимости делаем 2 и пишем что-то типа U2 или U

        public bool isRegisteredInJournal { get; set; }  //учитывается ли ход при подсчёте ходов
        public string Description { get; set; } //описание хода в коротком формате, i.e. U2, R'

        /// <summary>
        /// axis must be non-null, because its turn count and registration flag are read here.
        /// </summary>
        public JournalMove(Axis axis, bool is_short_name = false) {
            GetAxis = axis;
            Rotates = 0;
            RotatesMax = axis.GetCountRotates;
            isShortName = is_short_name;
            isRegisteredInJournal = axis.isRegisteredInJournal;
            Description = GenerateMoveDescriptionFromAxis();
        }

        /// <summary>
        /// A restored move has no axis and keeps the stored description text as it is.
        /// </summary>
        public JournalMove(JournalSessionMove move) {
            Description = move.Description;
            isRegisteredInJournal = move.isRegisteredInJournal;
        }

        //добавить вращение по или против часовой стрелки
        public void AddRotate(bool is_clockwise) {

            // With RotatesMax 4, one counter-clockwise turn from 0 gives -1, which wraps to 3 and
            // is written F'.
            Rotates = (Rotates + (is_clockwise ? 1 : -1));  //вычисляем вращение

            //приводим значение в промежуток от 0 до RotatesMax - 1
            if (Rotates < 0) Rotates += RotatesMax;
            if (Rotates >= RotatesMax) Rotates -= RotatesMax;

            Description = GenerateMoveDescriptionFromAxis();  //пересобираем строку
        }

        //генерация описания хода
        private string GenerateMoveDescriptionFromAxis() {

            //если оси нет, то описание заменяется на ?
            if (GetAxis == null) return "?";   

            //описание оси, к которому добавляется порядок вращения 
            string desc = GetAxis.GetDescription;

            // Rotates 0, or a modulus not listed here, falls through to desc + "(?)". Journal
            // removes moves that reach 0.
            switch (RotatesMax) {

                //ходы, допустимые градусом 90 и количеством оборотов 4
                case 4:

                    switch (Rotates) {
                        case 1: return desc;                    //F
                        case 2: return desc + "2";              //F2
                        case 3: return desc + "'";              //F'
                        default: break;
                    }
                    break;

                //ходы, допустимые градусом 72 и количеством оборотов 5
                case 5:

                    switch (Rotates) {
                        case 1: return desc;                    //F
                        case 2: return desc + "2";              //F2
                        // On a 5-fold axis, three turns forward equal two turns back, hence F2'.
                        case 3: return desc + "2'";             //F2'
                        case 4: return desc + "'";              //F'
                        default: break;
                    }
                    break;

                //ходы, допустимые градусом 180 и количеством оборотов 2
                case 2: if (Rotates == 1) return desc + (isShortName ? "" : "2");    //F _2_ (_2_ по желанию: F = F2)
                    break;

                //ходы, допустимые градусом 120 и количеством оборотов 3
                case 3:

                    switch (Rotates) {
                        case 1: return desc;                    //F
                        // On a 3-fold axis, two turns forward equal one turn back.
                        case 2: return desc + "'";              //F'
                    }
                    break;
            }

            //если это условие проявилось нам что-то пошло не так
            return desc + "(?)";   
        }
    }
}
