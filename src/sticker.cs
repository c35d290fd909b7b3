/*
 * Holds one colored 3D polygon as a Monocle component. It keeps a working vertex array and a saved
 * copy of it. Rotate always works from the saved copy, so each call sets an absolute pose, and
 * Save makes the current pose the new base. Every change to the vertices pushes a Recalculate to
 * each projection that registered itself through RegisterProjection. GetFaceCode turns the
 * polygon's plane into a short text key.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste.Mod.EllaFen
{
    class Sticker : Component
    {
        //
        //  Public property
        //

        public Vector3[] GetVertices { get; private set; }      // координаты вершин полигона
        public Vector3[] GetVerticesSaved { get; set; }         // сохранённые координаты
        public Color GetColor { get; private set; }             // цвет полигона
        public Color GetColorBorder { get; private set; }       // цвет границы полигона

        /// <summary>
        /// True for any fill color except black.
        /// </summary>
        public bool isFaceSticker { get; set; }


        //
        //  Private fields
        //
        private List<StickerProjection> list_projections;       // список старших потомков
        private int length;                                     // количество вершин


        //
        //  Public methods
        //

        public Sticker(Color color, params Vector3[] vectors) : base(true, true)
        {
            //  Задать цвет полигона
            GetColor = color;
            GetColorBorder = new Color(0.92f * color.R, 0.92f * color.G, 0.92f * color.B);

            //  Является ли полигон гранью
            isFaceSticker = (color != Color.Black);
            GetColorBorder = Color.Black;


            //  Инициализация
            list_projections = new List<StickerProjection>();

            //  Текущее число вершин
            length = vectors.Length;

            //  Создать массивы вершин
            GetVertices = new Vector3[length];
            GetVerticesSaved = new Vector3[length];

            //  Скопировать данные
            for (int i = 0; i < length; i++)
                GetVertices[i] = vectors[i];

            //  Сохранить состояние вершин
            Save();

            //  Пересчитать проекции
            RecalculateAllProjections();
        }


        /// <summary>
        /// Each vertex moves margin units along the line from itself toward the polygon's center,
        /// which shrinks the polygon in its own plane. For example, vertex (1,1,0) with center at
        /// the origin and margin 0.1 moves to about (0.929,0.929,0). The shrunk shape then becomes
        /// the saved base.
        /// </summary>
        public void SetMargin(float margin)
        {
            Vector3 vCenter = GetCentralPoint();

            //  Сдвинуть полигон в сторону нормали
            for (int i = 0; i < length; i++)
                GetVertices[i] -= margin * Vector3.Normalize(GetVertices[i] - vCenter);

            //  Сохранить состояние вершин
            Save();

            //  Пересчитать проекции
            RecalculateAllProjections();
        }


        public void SetColor(Color clr)
        {
            //  Изменить цвет полигона
            GetColor = clr;
        }


        /// <summary>
        /// Rotations do not stack: calling Rotate(axis, 0.1) and then Rotate(axis, 0.2) leaves the
        /// polygon at 0.2 from the saved pose, not 0.3. Call Save to keep a pose as the new
        /// starting point.
        /// </summary>
        public void Rotate(Axis axis, double angle)
        {
            //  Вращать вершины относительно сохранённых значений
            for (int i = 0; i < length; i++)
                GetVertices[i] = axis.RotatePointAroundAxis(GetVerticesSaved[i], angle);

            RecalculateAllProjections();
        }


        public void Save()
        {
            //  Сохранить текущие значения вершин
            for (int i = 0; i < length; i++)
                GetVerticesSaved[i] = GetVertices[i];
        }


        /// <summary>
        /// Projections call this from their own constructors, so the list fills only after the
        /// sticker exists.
        /// </summary>
        public void RegisterProjection(StickerProjection proj)
        {
            //  Добавить старшего потомка в список
            list_projections.Add(proj);
        }


        public void RecalculateAllProjections()
        {
            //  Пересчитать все проекции
            foreach (StickerProjection proj in list_projections)
                proj.Recalculate();
        }


        public override void Update()
        {
            base.Update();
        }


        public Vector3 GetCentralPoint()
        {
            return Methods.GetCentralPoint(GetVertices);
        }

        public string GetFaceCode(float koef, bool is_extended = false)
        {
            if (length < 3)
                return "";

            float a = 0.0f, b = 0.0f, c = 0.0f, d = 0.0f;

            // Only the first three vertices define the plane, so a polygon with fewer than three
            // vertices gets an empty code above.
            Methods.GetSurfaceEquation(GetVertices[0], GetVertices[1], GetVertices[2], ref a, ref b, ref c, ref d);

            // The extended form truncates each coefficient times 1000, so 0.9996 gives 999. The
            // short form gives one sign character per coefficient, with "0" when its magnitude is
            // below koef. For a = 0.99, b = 0.001, c = -0.02 and koef = 0.01, the code is "+0-".
            if (is_extended)
                return ((int)(a * 1000)).ToString() + " " + ((int)(b * 1000)).ToString() + " " + ((int)(c * 1000)).ToString();
            else
                return (Math.Abs(a) < koef ? "0" : (a > 0.0f ? "+" : "-") ) 
                    + (Math.Abs(b) < koef ? "0" : (b > 0.0f ? "+" : "-")) 
                    + (Math.Abs(c) < koef ? "0" : (c > 0.0f ? "+" : "-"));
        }
    }

}
