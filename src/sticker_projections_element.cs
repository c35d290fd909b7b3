/*
 * Turns one sticker's 3D polygon into 2D screen pieces for a CubeProjection. StickerProjection1
 * fills the whole projected polygon as a pixel list with a single depth. StickerProjection2 cuts a
 * four-sided sticker into a grid of cells, makes a separate point element for every pixel with its
 * cell's depth, and adds outline segments as line elements. StickerProjection3 makes one polygon
 * element per cell, which holds its pixels and knows which of its edges lie on the sticker's
 * outline. Recalculate runs whenever the sticker or the cube's rotation changes, and the cube
 * sorts the results by depth before drawing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste.Mod.EllaFen
{
    class StickerProjection
    {
        protected CubeProjection parent;
        protected Sticker sticker;
        protected int length;

        /// <summary>
        /// Filled only by the grid-based subclasses. StickerProjection1 leaves it null and draws
        /// from its own point list instead.
        /// </summary>
        protected List<StickerProjectionElement> list_elements;


        /// <summary>
        /// Depth of the sticker's center, set by StickerProjection1.Recalculate and used by
        /// CubeProjection1 to order whole stickers.
        /// </summary>
        public double GetZ
        {
            get;
            protected set;
        }

        public StickerProjection(CubeProjection parent, Sticker sticker)
        {
            //  Инициализация
            this.parent = parent;
            this.sticker = sticker;
            this.length = sticker.GetVertices.Length;

            //  Зарегистрировать проекцию
            sticker.RegisterProjection(this);
        }

        /// <summary>
        /// The argument is the target cell edge length in world units and hides the vertex-count
        /// field. Only the grid-based subclasses use it.
        /// </summary>
        public virtual void SetSlices(float length)
        { 
            //  Установить разрешение проекции
        }

        public virtual void Recalculate()
        {
            //  Пересчитать проекцию
        }


        public virtual void Render()
        {
        }


        public List<StickerProjectionElement> GetListElements
        {
            get
            {
                return list_elements;
            }
        }
    }

    class StickerProjection1 : StickerProjection
    {
        //  Приватные поля
        Vector2[] projection_points;
        /// <summary>
        /// Integer pixel positions inside the projected polygon, rebuilt on every Recalculate.
        /// </summary>
        List<Vector2> list_points_polygon;

        public StickerProjection1(CubeProjection parent, Sticker sticker) : base(parent, sticker)
        {
            //  Инициализация
            this.parent = parent;
            this.sticker = sticker;
            this.length = sticker.GetVertices.Length;

            //  Создать массив проекций
            projection_points = new Vector2[length];

            //  Создать список точек полигона
            list_points_polygon = new List<Vector2>() { };

            //  Зарегистрировать проекцию
            sticker.RegisterProjection(this);
        }

        public override void Recalculate()
        {
            //  Пересчитать Z вначале
            GetZ = parent.CalculateZ(sticker.GetCentralPoint());


            //  Рассчитать проекции вершин
            for (int i = 0; i < length; i++)
                projection_points[i] = parent.CalculateProjection(sticker.GetVertices[i]);


            //  Очистить список
            list_points_polygon.Clear();


            //  Определить квадрат, охватывающий многоугольник
            int start_x = int.MaxValue;
            int start_y = int.MaxValue;
            int end_x = int.MinValue;
            int end_y = int.MinValue;

            // Builds the pixel bounding box of the projected vertices. Casting to int truncates,
            // so (10.7, 5.2), (20.3, 5.9) and (15, 12.8) give x from 10 to 20 and y from 5 to 12.
            for (int i = 0; i < length; i++)
            {
                if (projection_points[i].X < start_x) start_x = (int)projection_points[i].X;
                if (projection_points[i].X > end_x) end_x = (int)projection_points[i].X;
                if (projection_points[i].Y < start_y) start_y = (int)projection_points[i].Y;
                if (projection_points[i].Y > end_y) end_y = (int)projection_points[i].Y;
            }


            //  Проверить все точки, охваченные квадратом
            for (int x = start_x; x <= end_x; x++)
            {
                // Every whole pixel in the box is tested against the polygon. Continuing the
                // example, that is 11 × 8 = 88 tests, so the cost grows with the on-screen area.
                for (int y = start_y; y <= end_y; y++)
                    if (Methods.isPointInsideOfThePolygon(projection_points, new Vector2(x, y)))
                        list_points_polygon.Add(new Vector2(x, y));
            }
        }


        public override void Render()
        {
            //  Рисовать внутренние точки проекций
            foreach (Vector2 p in list_points_polygon)
                Draw.Point(p, sticker.GetColor);
                        
            //  Рисовать границы проекции
            if (parent.is_show_borders)
            {
                // The modulo closes the outline: for four vertices, the last segment joins vertex
                // 3 back to vertex 0.
                for (int i = 0; i < length; i++)
                    Draw.Line(projection_points[i], projection_points[(i + 1) % length], sticker.GetColorBorder, 1f);
            }
            
        }
    }


    class StickerProjection2 : StickerProjection
    {
        //  Приватные поля
        private int slices_w;
        private int slices_h;

        public StickerProjection2(CubeProjection parent, Sticker sticker) : base(parent, sticker)
        {
            //  Создать список полигонов
            list_elements = new List<StickerProjectionElement>() { };

            //  Зарегистрировать проекцию
            sticker.RegisterProjection(this);
        }

        /// <summary>
        /// Reads only vertices 0, 1 and 3, the two neighbors of vertex 0, so the sticker needs at
        /// least four vertices. An edge of length 3 with a cell length of 1 gives 3 slices, and an
        /// edge shorter than the cell length still gives 1.
        /// </summary>
        public override void SetSlices(float length)
        {
            Vector3 v0 = sticker.GetVertices[0];
            Vector3 v1 = sticker.GetVertices[1] - v0;
            Vector3 v3 = sticker.GetVertices[3] - v0;

            slices_w = Math.Max(1, (int)(v1.Length() / length));
            slices_h = Math.Max(1, (int)(v3.Length() / length));
        }

        public override void Recalculate()
        {
            //  Очистить список
            list_elements.Clear();


            //  Нарезка полигонов
            if (slices_w <= 1 && slices_h <= 1)
            {
                //  Один полигон
                AddPolygon(sticker.GetVertices);


                //  Рисовать границы проекции
                if (parent.is_show_borders)
                {
                    //  Получить Z
                    double z = parent.CalculateZ(sticker.GetCentralPoint()) + 0.01f;

                    // The outline sits 0.01 deeper than the fill pixels, which use the same center
                    // point. After the ascending sort, the lines are drawn over this sticker's own
                    // pixels.
                    for (int i = 0; i < length; i++)
                        list_elements.Add(new StickerProjectionLine(sticker, z, 
                            parent.CalculateProjection(sticker.GetVertices[i]), 
                            parent.CalculateProjection(sticker.GetVertices[(i + 1) % length])));
                }
            }
            else
            {
                //  Множество полигонов
                Vector3 v0 = sticker.GetVertices[0];
                // Edge vectors of one cell. Cells grow from vertex 0 along these two directions,
                // so vertex 2 is not read and the sticker is treated as a parallelogram.
                Vector3 v1 = (sticker.GetVertices[1] - v0) / slices_w;
                Vector3 v3 = (sticker.GetVertices[3] - v0) / slices_h;

                //  Добавить полигоны
                for (int w = 0; w < slices_w; w++)
                {
                    for (int h = 0; h < slices_h; h++)
                    {
                        Vector3 vv0 = v0 + w * v1 + h * v3;
                        // Cell corners run 0→1→2→3 around the cell. A 2 × 3 grid produces six
                        // cells.
                        AddPolygon(new Vector3[] { vv0, vv0 + v1, vv0 + v1 + v3, vv0 + v3 });
                    }
                }


                //  Рисовать границы проекции
                if (parent.is_show_borders)
                {
                    //  Рисовать горизонтальные линии
                    for (int w = 0; w < slices_w; w++)
                    {
                        // Segments along the edge from vertex 0 toward vertex 1, one per column.
                        // Each takes the depth of the cell that starts at the segment. LINQ's
                        // OrderBy is stable, so a line tied with its cell's pixels still draws
                        // after them.
                        Vector3 v = v0 + w * v1;
                        double z = parent.CalculateZ(Methods.GetCentralPoint(new Vector3[] { v, v + v1, v + v1 + v3, v + v3 }));


                        list_elements.Add(new StickerProjectionLine(sticker, z, parent.CalculateProjection(v), parent.CalculateProjection(v + v1)));
                    }


                    //  Рисовать горизонтальные линии
                    for (int w = 0; w < slices_w; w++)
                    {
                        // Segments along the far edge opposite vertex 0's edge. Their depth comes
                        // from a cell-sized quad that starts at the segment, which lies one row
                        // past the grid.
                        Vector3 v = v0 + w * v1 + slices_h * v3;
                        double z = parent.CalculateZ(Methods.GetCentralPoint(new Vector3[] { v, v + v1, v + v1 + v3, v + v3 }));



                        list_elements.Add(new StickerProjectionLine(sticker, z, parent.CalculateProjection(v), parent.CalculateProjection(v + v1)));
                    }

                    //  Рисовать вертикальные линии
                    for (int h = 0; h < slices_h; h++)
                    {
                        // Segments along the edge from vertex 0 toward vertex 3, one per row.
                        Vector3 v = v0 + h * v3;
                        double z = parent.CalculateZ(Methods.GetCentralPoint(new Vector3[] { v, v + v1, v + v1 + v3, v + v3 }));


                        list_elements.Add(new StickerProjectionLine(sticker, z, parent.CalculateProjection(v), parent.CalculateProjection(v + v3)));
                    }

                    //  Рисовать вертикальные линии
                    for (int h = 0; h < slices_h; h++)
                    {
                        // Segments along the edge opposite, one column past the grid, with depth
                        // taken the same way as the far horizontal edge.
                        Vector3 v = v0 + h * v3 + slices_w * v1;
                        double z = parent.CalculateZ(Methods.GetCentralPoint(new Vector3[] { v, v + v1, v + v1 + v3, v + v3 }));


                        list_elements.Add(new StickerProjectionLine(sticker, z, parent.CalculateProjection(v), parent.CalculateProjection(v + v3)));
                    }
                }
            }
        }


        /// <summary>
        /// Projects and rasterizes one quad using the sticker's vertex count, so the array passed
        /// in must have at least that many entries. This holds for cells only when the sticker has
        /// four vertices.
        /// </summary>
        private void AddPolygon(Vector3[] vertices)
        {
            //  Нарезка внутри полигона вершин

            Vector2[] points = new Vector2[length];

            //  Рассчитать проекции вершин
            for (int i = 0; i < length; i++)
                points[i] = parent.CalculateProjection(vertices[i]);

            // All pixels of one quad share the depth of the quad's center.
            double z = parent.CalculateZ(Methods.GetCentralPoint(vertices));


            //  Определить квадрат, охватывающий многоугольник
            int start_x = int.MaxValue;
            int start_y = int.MaxValue;
            int end_x = int.MinValue;
            int end_y = int.MinValue;

            for (int i = 0; i < length; i++)
            {
                if (points[i].X < start_x) start_x = (int)points[i].X;
                if (points[i].X > end_x) end_x = (int)points[i].X;
                if (points[i].Y < start_y) start_y = (int)points[i].Y;
                if (points[i].Y > end_y) end_y = (int)points[i].Y;
            }


            //  Проверить все точки, охваченные квадратом
            for (int x = start_x; x <= end_x; x++)
            {
                // Each pixel becomes its own element, so a large sticker creates one object per
                // covered pixel on every Recalculate.
                for (int y = start_y; y <= end_y; y++)
                    if (Methods.isPointInsideOfThePolygon(points, new Vector2(x, y)))
                        list_elements.Add(new StickerProjectionPoint(sticker, z, new Vector2(x, y)));
            }
        }
    }


    //  Элементы проекций


    class StickerProjectionElement
    {
        //  Родительский полигон
        public Sticker sticker;

        /// <summary>
        /// Sort key for CubeProjection2 and CubeProjection3. It is fixed when the element is
        /// created.
        /// </summary>
        public double GetZ;

        //  Конструктор
        public StickerProjectionElement(Sticker sticker, double Z)
        {
            this.sticker = sticker;
            this.GetZ = Z;
        }

        //  Оторазить проекцию
        public virtual void Render()
        {
        }
    }

    /// <summary>
    /// One fill pixel drawn in the sticker's current fill color.
    /// </summary>
    class StickerProjectionPoint : StickerProjectionElement
    {
        private Vector2 point;

        public StickerProjectionPoint(Sticker sticker, double Z, Vector2 point) : base(sticker, Z)
        {
            this.point = point;
        }

        public override void Render()
        {
            //  Рисовать внутренние точки проекций
            Draw.Point(point, sticker.GetColor);
        }
    }

    /// <summary>
    /// One outline segment drawn in the sticker's border color.
    /// </summary>
    class StickerProjectionLine : StickerProjectionElement
    {
        Vector2 p1, p2;

        public StickerProjectionLine(Sticker sticker, double Z, Vector2 p1, Vector2 p2) : base(sticker, Z)
        {
            this.p1 = p1;
            this.p2 = p2;
        }

        public override void Render()
        {
            //  Рисовать одну линию
            Draw.Line(p1, p2, sticker.GetColorBorder, 1f);
        }
    }

    class StickerProjection3 : StickerProjection
    {
        //  Приватные поля
        private int slices_w;
        private int slices_h;

        public StickerProjection3(CubeProjection parent, Sticker sticker) : base(parent, sticker)
        {
            //  Создать список полигонов
            list_elements = new List<StickerProjectionElement>() { };

            //  Зарегистрировать проекцию
            sticker.RegisterProjection(this);
        }

        public override void SetSlices(float length)
        {
            Vector3 v0 = sticker.GetVertices[0];
            Vector3 v1 = sticker.GetVertices[1] - v0;
            Vector3 v3 = sticker.GetVertices[3] - v0;

            slices_w = Math.Max(1, (int)(v1.Length() / length));
            slices_h = Math.Max(1, (int)(v3.Length() / length));
        }

        /// <summary>
        /// Always uses the grid path. If SetSlices has not run, both counts are 0, the loops below
        /// make no cells, and nothing is drawn.
        /// </summary>
        public override void Recalculate()
        {
            //  Очистить список
            list_elements.Clear();


            //  Множество полигонов
            Vector3 v0 = sticker.GetVertices[0];
            Vector3 v1 = (sticker.GetVertices[1] - v0) / slices_w;
            Vector3 v3 = (sticker.GetVertices[3] - v0) / slices_h;


            //  Добавить полигоны в список элементов
            for (int w = 0; w < slices_w; w++)
            {
                for (int h = 0; h < slices_h; h++)
                {
                    Vector3 vv0 = v0 + w * v1 + h * v3;
                    // Each cell is projected and rasterized once, in the element's constructor,
                    // during this Recalculate.
                    list_elements.Add(new StickerProjectionPolygon(parent, sticker, new Vector3[] { vv0, vv0 + v1, vv0 + v1 + v3, vv0 + v3 }, w, h, slices_w, slices_h));
                }
            }

        }

    }


    class StickerProjectionPolygon : StickerProjectionElement
    {
        Vector2[] vertices;
        Vector2[] points;


        bool is_border_top;
        bool is_border_bottom;
        bool is_border_left;
        bool is_border_right;


        /// <summary>
        /// Depth is the projected depth of the cell's center. It is computed in the base call
        /// before the vertices are projected.
        /// </summary>
        public StickerProjectionPolygon (CubeProjection parent, Sticker sticker, Vector3[] v3_vertices, int w, int h, int slices_w, int slices_h) : 
            base(sticker, parent.CalculateZ(Methods.GetCentralPoint(v3_vertices)))
        {
            vertices = new Vector2[v3_vertices.Length];


            //  Рассчитать проекции вершин
            for (int i = 0; i < v3_vertices.Length; i++)
                vertices[i] = parent.CalculateProjection(v3_vertices[i]);

            
            //  Нарезка внутри полигона вершин
            //  Определить квадрат, охватывающий многоугольник
            int start_x = int.MaxValue;
            int start_y = int.MaxValue;
            int end_x = int.MinValue;
            int end_y = int.MinValue;

            for (int i = 0; i < vertices.Length; i++)
            {
                if (vertices[i].X < start_x) start_x = (int)vertices[i].X;
                if (vertices[i].X > end_x) end_x = (int)vertices[i].X;
                if (vertices[i].Y < start_y) start_y = (int)vertices[i].Y;
                if (vertices[i].Y > end_y) end_y = (int)vertices[i].Y;
            }

            //  Проверить все точки, охваченные квадратом
            List<Vector2> list = new List<Vector2> ();
            for (int x = start_x; x <= end_x; x++)
            {
                for (int y = start_y; y <= end_y; y++)
                    if (Methods.isPointInsideOfThePolygon(vertices, new Vector2(x, y)))
                        list.Add(new Vector2(x, y));
            }

            // The pixel list is fixed here, so Render only replays it until the next Recalculate
            // replaces the element.
            points = list.ToArray ();


            //  Границы многоугольника
            is_border_top = (h == 0 ? true : false);
            // Only edges on the sticker's outline are flagged. Corner order 0→1→2→3 puts edge 0–1
            // on row 0, edge 1–2 on the last column, edge 2–3 on the last row and edge 3–0 on
            // column 0. In a 3 × 2 grid, cell (1,0) draws only its top edge, and a 1 × 1 grid
            // draws all four.
            is_border_bottom = (h == slices_h - 1 ? true : false);
            is_border_left = (w == 0 ? true : false);
            is_border_right = (w == slices_w - 1 ? true : false);
        }

        /// <summary>
        /// The edges are drawn right after the cell's own pixels and share the cell's depth, so
        /// they land on top of that cell.
        /// </summary>
        public override void Render()
        {
            //  Нарисовать точки в полигоне
            foreach (Vector2 p in points)
                Draw.Point(p, sticker.GetColor);


            //  Нарисовать собственные границы
            if (is_border_top) Draw.Line(vertices[0], vertices[1], sticker.GetColorBorder);
            if (is_border_right) Draw.Line(vertices[1], vertices[2], sticker.GetColorBorder);
            if (is_border_bottom) Draw.Line(vertices[2], vertices[3], sticker.GetColorBorder);
            if (is_border_left) Draw.Line(vertices[3], vertices[0], sticker.GetColorBorder);

        }
    }

}
