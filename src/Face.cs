using Microsoft.Xna.Framework;
using Monocle;
using System.Collections.Generic;

namespace Celeste.Mod.EllaFen { 

    //класс грани Рубика. Хранит её цвет и лист стикеров
    internal class Face {

        //цвет грани
        private Color color; 

        //все стикеры, принадлежащие к грани. Если есть хотя бы один неподходящий стикер - 
        //грань считается "Несобранной", иначе она будет "Собранной"
        private List<Sticker> list_stickers;

        //коэффициент сдвига стикеров, используемый при получении их кода
        private float koef_sticker_shift;

        /// <summary>
        /// koef_sticker_shift is passed to GetFaceCode for every sticker on this face.
        /// </summary>
        public Face(Color color, float koef_sticker_shift) {
            this.color = color;
            this.koef_sticker_shift = koef_sticker_shift;
            // isSolved reads the first sticker directly, so at least one sticker must be added
            // before isSolved or RenderUI is called.
            list_stickers = new List<Sticker>();
        }

        //добавить стикер
        public void AddSticker(Sticker sticker) => list_stickers.Add(sticker);

        //грань собрана или нет - проверяем, все ли стикеры внутри грани лежат на своих м естах
        public bool isSolved() {

            //позиция первого стикера в листе
            string first_point = list_stickers[0].GetFaceCode(koef_sticker_shift, false);

            //пошагово сверяем позиции грани со всеми остальными. Если они совпадают, то всё в порядке и грань приводится в состояние isSolved
            for (int i = 1; i < list_stickers.Count; i++)  
                if (list_stickers[i].GetFaceCode(koef_sticker_shift, false) != first_point) 
                    return false;

            // A face is solved when all its stickers share the first sticker's code, not when they
            // match a fixed target. A face with one sticker always counts as solved.
            return true;
        }

        //рендер состояния грани - только UI
        public void RenderUI(ref float dx, ref float dy) {

            // Called every frame, so isSolved is recomputed on each render.
            Draw.Rect(new Vector2(dx + 10, dy + 10), 180, 40, color);   //цвет грани рисуем в прямоугольнике
            bool ans = isSolved();  //решён кубик или нет

            //вывести состояние грани
            if(ans) ActiveFont.DrawOutline("SOLVED", new Vector2(dx + 100, dy + 25), new Vector2(0.5f, 0.5f), new Vector2(0.3f, 0.3f), Color.White, 2f, Color.Black);
            else ActiveFont.Draw("SCRAMBLED", new Vector2(dx + 100, dy + 25), new Vector2(0.5f, 0.5f), new Vector2(0.3f, 0.3f), Methods.GetColorBetween(color,Color.Black,0.3f));

            //если список стикеров не нужен, просто прибавляем к dy нужное число и выходим
            if (EllaFenModule.Settings.DebugTools.RubiksShowDebugUI == RCMEnum_ShowUI.None || EllaFenModule.Settings.DebugTools.RubiksShowDebugUI == RCMEnum_ShowUI.Short) {
                // dx and dy are shared by reference across successive faces, so each call
                // continues below the previous one. When dy reaches 1080 it wraps to a new column
                // 300 to the right.
                dy += 50;   //сдвигаем dy печати, чтобы сообщения в кубиках не накладывались друг на друга
                if (dy >= 1080) { dy = 0; dx += 300; }     //сдвигаем на место, где начинается нормальный экран для UI
                return;
            }

            //что конкретно выводить: полный код стикера или сокращённый
            bool isExtended = EllaFenModule.Settings.DebugTools.RubiksShowDebugUI == RCMEnum_ShowUI.Extended;
            // Full codes are printed only for Extended, and any other debug value prints short
            // codes. Each sticker takes 16 and the face block adds 24, so 9 stickers use 9*16 + 24
            // = 168.
            foreach (Sticker i in list_stickers) {

                //печатаем параметры стикера
                ActiveFont.DrawOutline(i.GetFaceCode(koef_sticker_shift, isExtended), new Vector2(dx + 200, dy), Vector2.Zero, new Vector2(0.4f, 0.4f), Color.White, 2f, Color.Black);

                dy += 16;   //сдвигаем dy печати, чтобы они не накладывались друг на друга
                if (dy >= 1080) { dy = 0; dx += 300; }   //сдвигаем dy в места, где от норм. экрана ушёл
            }

            dy += 24;   //сдвигаем dy печати, чтобы это не накладывалось на первый стикер в следующем кубике
            if (dy >= 1080) { dy = 0; dx += 300; }     //сдвигаем на место, где начинается нормальный экран для UI
        }
    }
}
