/*
 * Projects a set of stickers onto the screen under one shared rotation and draws them back to
 * front. The base class holds the rotation: the requested angles are blended by rotate_koef, the
 * fixed offset is added to give v_sum, and every projection recalculates. CalculateProjection and
 * CalculateZ both read v_sum. Each subclass wraps the stickers in its own kind of
 * StickerProjection. Render then sorts either whole stickers or their separate pieces by depth, so
 * nearer parts are drawn last.
 */
using Microsoft.Xna.Framework;
using Monocle;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Celeste.Mod.EllaFen
{
    abstract class CubeProjection
    {
        /// <summary>
        /// Stays null in the base class. Each subclass constructor fills it, and SetVectorRotate
        /// iterates it.
        /// </summary>
        protected List<StickerProjection> list_projections;
        private Vector2 center;
        private Vector3 v_rotate;
        private Vector3 v_offset;
        private Vector3 v_sum;
        private float size_koef;
        /// <summary>
        /// At 1 the requested rotation is used directly. Values below 1 make the rotation ease
        /// toward the target.
        /// </summary>
        private float rotate_koef;
        public bool is_show_borders;


        public CubeProjection(Vector2 center, List<Sticker> list_stickers, float dx = 0.0f, float dy = 0.0f, float size = 1.0f, bool is_show_borders = true)
        {
            //  Инициализация
            v_rotate = Vector3.Zero;
            // dx and dy are added to the X and Y rotation angles as a fixed tilt, applied by the
            // first SetVectorRotate, which CubeProjection1 makes at once.
            v_offset = new Vector3(dx, dy, 0.0f);
            this.center = center;
            this.size_koef = size;
            this.rotate_koef = 1.0f;
            this.is_show_borders = is_show_borders;
        }


        public void AddVectorRotate(Vector3 v)
        {
            //  Вращать куб на произвольный угол
            SetVectorRotate(v_rotate + v);
        }


        public void SetVectorRotate(Vector3 v)
        {
            // The new rotation is k·target + (1−k)·current. With k = 0.25, a current value of 0
            // and a target of 1, successive calls give 0.25, then 0.4375.
            v_rotate = (rotate_koef < 1.0f) ? (rotate_koef * v + (1.0f - rotate_koef) * v_rotate) : v;

            //  Вращать куб на произвольный угол
            v_sum = v_rotate + v_offset;

            //  Пересчитать проекции
            foreach (StickerProjection proj in list_projections)
                proj.Recalculate();
        }


        public void SetRotateKoef(float val)
        {
            rotate_koef = val;
        }


        public virtual void Render()
        {
        }


        public List<StickerProjection> GetStickerProjections
        {
            get
            {
                return list_projections;
            }
        }

        /// <summary>
        /// Rotates the point about X by v_sum.X, then about Y by v_sum.Y, then about Z by v_sum.Z.
        /// It keeps the rotated x and y, flips y so that up on screen is negative, then scales and
        /// offsets the result. With no rotation, (0,1,0) lands size_koef pixels above center.
        /// </summary>
        public Vector2 CalculateProjection(Vector3 v)
        {
            //  Координаты точки на экране
            //  https://www.fxsolver.com/browse/?like=3321

            double x = v.X;
            double y = v.Y;
            double z = v.Z;

            double x1 = y * Math.Cos(v_sum.X) - z * Math.Sin(v_sum.X);
            double x2 = y * Math.Sin(v_sum.X) + z * Math.Cos(v_sum.X);

            y = x1;
            z = x2;

            x1 = x * Math.Cos(v_sum.Y) - z * Math.Sin(v_sum.Y);
            x2 = x * Math.Sin(v_sum.Y) + z * Math.Cos(v_sum.Y);

            x = x1;
            z = x2;

            // This last rotation only mixes x and y, so it leaves depth alone.
            x1 = x * Math.Cos(v_sum.Z) - y * Math.Sin(v_sum.Z);
            x2 = x * Math.Sin(v_sum.Z) + y * Math.Cos(v_sum.Z);

            return center + size_koef * new Vector2((float)x1, -(float)x2);

        }

        /// <summary>
        /// Repeats the first two rotations of CalculateProjection and returns the resulting z. The
        /// Z rotation is skipped because it cannot change depth. The returned value is the sort
        /// key, and larger values are drawn later.
        /// </summary>
        public double CalculateZ(Vector3 v)
        {
            //  Координаты точки на экране
            //  https://www.fxsolver.com/browse/?like=3321

            double x = v.X;
            double y = v.Y;
            double z = v.Z;

            double x1 = y * Math.Cos(v_sum.X) - z * Math.Sin(v_sum.X);
            double x2 = y * Math.Sin(v_sum.X) + z * Math.Cos(v_sum.X);

            y = x1;
            z = x2;

            x1 = x * Math.Cos(v_sum.Y) - z * Math.Sin(v_sum.Y);
            x2 = x * Math.Sin(v_sum.Y) + z * Math.Cos(v_sum.Y);

            return x2;

        }
    }


    class CubeProjection1 : CubeProjection
    {
        public CubeProjection1(Vector2 center, List<Sticker> list_stickers, float dx = 0.0f, float dy = 0.0f, float size = 1.0f, bool is_show_borders = true) : 
            base(center, list_stickers, dx, dy, size, is_show_borders)
        {
            list_projections = new List<StickerProjection>();

            foreach (Sticker sticker in list_stickers)
                list_projections.Add(new StickerProjection1(this, sticker));

            // Must come after the list is built, because it recalculates every projection and also
            // applies v_offset to v_sum.
            SetVectorRotate(Vector3.Zero);
        }


        /// <summary>
        /// Sorting is ascending, so the stickers with the smallest depth are drawn first and nearer
        /// ones paint over them.
        /// </summary>
        public override void Render()
        {
            //  Рисовать проекции с учётом прорисовки
            foreach (StickerProjection proj in list_projections.OrderBy(x => x.GetZ).ToList())
                proj.Render();
        }

    }


    class CubeProjection2 : CubeProjection
    {
        /// <summary>
        /// Its constructor does not rotate, so v_sum stays zero and each element list stays empty
        /// until the first rotation or sticker change triggers a Recalculate.
        /// </summary>
        public CubeProjection2(Vector2 center, List<Sticker> list_stickers, float dx = 0.0f, float dy = 0.0f, float size = 1.0f, bool is_show_borders = true) :
            base(center, list_stickers, dx, dy, size, is_show_borders)
        {
            list_projections = new List<StickerProjection>();

            foreach (Sticker sticker in list_stickers)
                list_projections.Add(new StickerProjection2(this, sticker));
        }


        /// <summary>
        /// Pieces from every sticker go into one list, so a point or line of one sticker can sort
        /// between pieces of another.
        /// </summary>
        public override void Render()
        {
            //  Создать единый список объектов
            List<StickerProjectionElement> list = new List<StickerProjectionElement>() { };
            
            foreach (StickerProjection proj in list_projections)
                list.AddRange(proj.GetListElements);


            //  Рисовать проекции с учётом прорисовки
            foreach (StickerProjectionElement el in list.OrderBy(t => t.GetZ).ToList())
                el.Render();
        }
    }

    class CubeProjection3 : CubeProjection
    {
        /// <summary>
        /// Its constructor does not rotate either, so the element lists stay empty until a later
        /// Recalculate.
        /// </summary>
        public CubeProjection3(Vector2 center, List<Sticker> list_stickers, float dx = 0.0f, float dy = 0.0f, float size = 1.0f, bool is_show_borders = true) :
            base(center, list_stickers, dx, dy, size, is_show_borders)
        {
            list_projections = new List<StickerProjection>();

            foreach (Sticker sticker in list_stickers)
                list_projections.Add(new StickerProjection3(this, sticker));
        }


        /// <summary>
        /// Works like CubeProjection2, except that each element here is a whole grid cell that
        /// draws its own pixels and edges.
        /// </summary>
        public override void Render()
        {
            //  Создать единый список объектов
            List<StickerProjectionElement> list = new List<StickerProjectionElement>() { };

            foreach (StickerProjection proj in list_projections)
                list.AddRange(proj.GetListElements);


            //  Рисовать проекции с учётом прорисовки
            foreach (StickerProjectionElement el in list.OrderBy(t => t.GetZ).ToList())
                el.Render();
        }
    }
}
