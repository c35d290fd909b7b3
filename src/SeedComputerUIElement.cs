using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste.Mod.EllaFen { 

    //базовый класс элемента на экране компьютера. Ничего не содержит конкретно
    internal abstract class SeedComputerUIElement {

        /// <summary>
        /// Size of the letter box in HUD units. Elements are placed by their centre, so Render
        /// starts drawing at position minus half of RW and RH.
        /// </summary>
        protected const int RW = 144, RH = 176; //размер прямоугольнического поля

        /// <summary>
        /// These colours are static but not readonly, and every element shares them, so changing
        /// one at runtime recolours all elements.
        /// </summary>
        protected static Color COLOR_BACK = Color.FromNonPremultiplied(26, 51, 76, 255); //цвет фона
        protected static Color COLOR_RECTS = Color.FromNonPremultiplied(23, 22, 44, 255); //цвет рамок

        //цвета для элементов - когда они выбраны или курсор над ними - это "выделенный" вариант, если нет - "обычный" вариант
        protected static Color COLOR_TEXT_ACTIVE = Color.White;     //основной цвет сообщения, например, для кнопок
        protected static Color COLOR_TEXT_INACTIVE = Color.Gray;    //основной цвет сообщения - обычный
        protected static Color COLOR_LETTER_ACTIVE = Color.FromNonPremultiplied(25, 130, 255, 255);  //цвет букв, если они выбраны
        protected static Color COLOR_LETTER_INACTIVE = Color.FromNonPremultiplied(12, 65, 127, 255);  //цвет букв - обычный

        //находится ли элемент под курсором
        public bool isUnderCursor { get; set; }

        /// <summary>
        /// Stored as plain System.Delegate, so a handler of any signature can be kept here.
        /// </summary>
        protected System.Delegate del_up, del_down, del_left, del_right, del_dash;  //куда запоминать функции, с которыми соединять буквы, кнопки
        
        protected Vector2 position; //позиция элемента
        protected int id;   //идентификатор элемента

        /// <summary>
        /// position is the element's centre, not its top-left corner.
        /// </summary>
        public SeedComputerUIElement(Vector2 position) => this.position = position;

        //запомнить id
        public void SetID(int id) => this.id = id;

        //реакция на нажатие рывка. По умолчанию ничего не происходит
        public virtual UIButtonActionEnum PressDash() => UIButtonActionEnum.None;

        //реакция на нажатие разговора. По умолчанию ничего не происходит
        public virtual UIButtonActionEnum PressTalk() => UIButtonActionEnum.None;

        //вернуть следующий этап при нажатии Вверх
        public virtual UIButtonActionEnum PressUp() => UIButtonActionEnum.None;

        //вернуть следующий этап при нажатии Вниз
        public virtual UIButtonActionEnum PressDown() => UIButtonActionEnum.None;

        //вернуть следующую кнопку после нажатия. По умолчанию происходит переход на предыдущую кнопку.
        public virtual UIButtonActionEnum PressLeft() => UIButtonActionEnum.GoPrev;

        //вернуть следующую кнопку после нажатия. По умолчанию происходит переход на следующую кнопку.
        public virtual UIButtonActionEnum PressRight() => UIButtonActionEnum.GoNext;

        /// <summary>
        /// The default does nothing. Letters override it to animate their scrolling.
        /// </summary>
        public virtual void Update() { }    //обновление элемента

        public virtual void Render() { }    //рендер элемента

        /// <summary>
        /// A separate hook for overlays. Letters draw their arrows here, and only while under the
        /// cursor.
        /// </summary>
        public virtual void RenderUI() { }  //рендер интерфейса
    }
}
