using Microsoft.Xna.Framework;
using Monocle;
using System;

namespace Celeste.Mod.EllaFen { 

    /// <summary>
    /// A picker that scrolls through a fixed 35-character list. GetChar follows the target right
    /// after a press, while the drawn letter eases toward it over several Updates.
    /// </summary>
    internal class SeedComputerUILetter : SeedComputerUIElement {

        private MTexture texture_arrow_top, texture_arrow_btm;

        private string list_letters;    //список букв, на которые можно переключаться

        private int index; //индекс текущей буквы в списке букв 

        private int pos_dest;       //позиция, к которой надо плавно переместиться
        private float index_koef;   //дробная часть текущей позиции, нужная для плавного переключения между буквами
        private float pos_cur;  //текущая позиция (коорд-ты) буквы

        //текущая буква
        public char GetChar { get; set; }

        public SeedComputerUILetter(Vector2 position) : base(position) {

            texture_arrow_top = GFX.Gui["Evidence02/rcm/arrowTop"];
            texture_arrow_btm = GFX.Gui["Evidence02/rcm/arrowBottom"];

            // SetChar finds its argument with IndexOf on this string, so only characters from this
            // string may be passed to it.
            list_letters = SeedController.SEED_LETTERS;

            // Sets the current and target positions together, so a new picker shows '0' with no
            // scroll animation.
            SetChar(list_letters[0]);
        }

        public override UIButtonActionEnum PressUp() {
            // pos_dest may briefly leave 0..length-1 here. UpdateChar wraps it, and the next
            // Update shifts both positions back into range.
            pos_dest += 1;                          //двинуться вверх по списку букв - изменение индекса
            UpdateChar();                           //обновить текущую букву
            return UIButtonActionEnum.Another;
    }

        public override UIButtonActionEnum PressDown() {
            pos_dest -= 1;                          //двинуться вниз по списку букв - изменение индекса в обратную сторону
            UpdateChar();                           //обновить текущую букву
            return UIButtonActionEnum.Another;
        }

        public override void Update() {
            // Each Update covers 20% of the remaining distance. Going from 0 to 1 gives 0.2, 0.36,
            // 0.488 and so on, and the position snaps to the target once it is within 0.01.
            if (Math.Abs(pos_dest - pos_cur) > 0.01f) { //если позиция текущей буквы достаточно далека от места, куда надо переместиться

                //прогрессивное перемещение к нужной букве
                pos_cur += 0.2f * (pos_dest - pos_cur);

                //округление, если позиция достаточно близка к конечному положению
                if (Math.Abs(pos_dest - pos_cur) <= 0.01f) 
                    pos_cur = pos_dest;

                //сброс индекса для списка, если надо
                if (pos_cur < 0) {
                    // Both positions move by the full length together, so the remaining distance,
                    // and with it the animation, is unchanged while pos_cur wraps.
                    pos_cur += list_letters.Length;
                    pos_dest += list_letters.Length;
                }

                //сброс индекса для списка, если надо
                if (pos_cur >= list_letters.Length) {
                    pos_cur -= list_letters.Length;
                    pos_dest -= list_letters.Length;
                }

                //нормировка итогового индекса в требуемый промежуток от 0 до lenght
                index = ((int)pos_cur + list_letters.Length) % list_letters.Length;

                //коэффициент для плавного перемещения буквы
                index_koef = pos_cur - index;
            }
        }

        public override void Render() {

            //рендеринг фона
            Monocle.Draw.Rect(position - new Vector2(RW/2, RH/2), RW, RH, COLOR_RECTS);    

            // a2 is the next letter in the list and wraps around, so index 34 gives a2 = 0.
            int a1 = index, a2 = (index + 1 + list_letters.Length) % list_letters.Length;   //индексы для букв, которые надо нарисовать

            string msg1 = list_letters[a1].ToString(), msg2 = list_letters[a2].ToString();  //сами буквы, что нужно нарисовать на экране

            //рендер двух букв для плавной перестановки
            ActiveFont.Draw(msg1, position + new Vector2(0, index_koef * 160), new Vector2(0.5f, 0.5f), new Vector2(3f, 3f), isUnderCursor ? COLOR_LETTER_ACTIVE : COLOR_LETTER_INACTIVE);
            // The two letters are drawn 160 apart. At koef 0 only msg1 sits at the centre. At koef
            // 0.4, msg1 is 64 below the centre and msg2 is 96 above it.
            ActiveFont.Draw(msg2, position + new Vector2(0, (index_koef - 1) * 160), new Vector2(0.5f, 0.5f), new Vector2(3f, 3f), isUnderCursor ? COLOR_LETTER_ACTIVE : COLOR_LETTER_INACTIVE);

            //рендеринг границ
            Monocle.Draw.HollowRect(position - new Vector2(RW / 2, RH / 2), RW, RH, Color.Black);
        }

        public override void RenderUI() {
            if(this.isUnderCursor) {

                //нарисовать стрелки над и под буквой
                texture_arrow_top.DrawCentered(position + new Vector2(0, -126.72f));
                // The arrows sit 126.72 from the centre, outside the box's half-height of 88.
                texture_arrow_btm.DrawCentered(position + new Vector2(0, 126.72f));
            }
        }

        //установить текущую букву без плавного перемещения
        public void SetChar(char ch) {

            //индекс буквы в списке букв
            index = list_letters.IndexOf(ch);  
            
            //сброс переменной, нужной для плавного перемещения букв
            pos_cur = index;            

            //сброс переменной, нужной для плавного перемещения букв
            pos_dest = index;
            index_koef = 0;

            //обновить текущую букву
            UpdateChar();
        }

        //обновить текущую букву
        private void UpdateChar() => GetChar = list_letters[(pos_dest + list_letters.Length) % list_letters.Length];
    }
}
