using Monocle;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Celeste.Mod.EllaFen { 
    //Вращение относительно необходимой axis. При создании экземпляра достаточно прописать
    //основные параметры данного вращения - оси, список стикеров, угол и по желанию - другие параметры
    //данные в update'е обновляются динамически и между положениями создаются промежуточные кадры
    //по истечении времени вращение само завершится и переставит все стикеры на конечные места
    internal class RotationEvent {

        //переход из текущей грани в конечную
        Dictionary<Vector3, Vector3> dict_moves;
        //список стикеров, попдающих под это вращение
        List<Sticker> list_stickers;
        //axis, относительно которой происходит вращение
        Axis axis;

        /// <summary>
        /// Angles are in radians. ttl is reduced by Engine.DeltaTime on each Update.
        /// </summary>
        double angle,   //текущий угол
            angle_res,  //итоговый угол
            ttl;        //сколько времени пройдёт, прежде чем вращение насильно закончится

        //закончено или нет вращение
        public bool isFinished { get; private set; }

        //общий конструктор - запоминает параметры вращения
        private RotationEvent(Axis axis, List<Sticker> list_stickers, double angle, float ttl) { 
            // angle starts at 0, so the stickers' saved vertices are the starting pose.
            this.axis = axis; this.list_stickers = list_stickers; angle_res = angle; this.angle = 0; this.ttl = ttl;
            // Keys are compared by exact Vector3 equality. Vertices with identical coordinates
            // share one entry, which is fine because they also share the same target.
            dict_moves = new Dictionary<Vector3, Vector3>();
        }

        //конструктор, выраженный через повороты с подтягиванием к существующим вершинам
        public RotationEvent(Axis axis, List<Sticker> list_stickers, double angle, float ttl, string type_moves) : this(axis, list_stickers, angle, ttl) {

            //точки, к которым можно подтянуть повернутые вершины
            List<Vector3> pts_to_push = new List<Vector3>();

            //собираем все вершины стикеров
            foreach (Sticker s in list_stickers)
                pts_to_push.AddRange(s.GetVertices);

            // Keys are the saved vertices, because Finish looks targets up by GetVerticesSaved.
            // Snap candidates are the current vertices of the stickers in this rotation only.
            foreach (Sticker s in list_stickers)
                foreach (Vector3 v in s.GetVerticesSaved) {

                    // Uses the full target angle, not the eased current angle.
                    Vector3 rot_v = axis.RotatePointAroundAxis(v, angle_res);  //координата после поворота

                    Vector3 better_v = Vector3.Zero;    //лучшая координата

                    float dist;
                    float best_dist = float.MaxValue;    //лучшая дистанция между двумя точками
                    //ищем вершину, ближайшую к повернутой точке
                    foreach (Vector3 pv in pts_to_push) {

                        dist = (rot_v - pv).Length();

                        if (dist < best_dist) {
                            better_v = pv;      //получить координаты элемента, лежащего ближе всего к rot_v
                            best_dist = dist;   //обновить distance до этой точки
                        }
                    }

                    //если ближайшая вершина достаточно близко (0.01f подобрано экспериментально), то подтягиваем к ней, иначе оставляем повернутую точку
                    dict_moves[v] = best_dist < 0.01f ? better_v : rot_v;  
                }
        }

        //конструктор, выражнный через вращения по RotationGrid
        public RotationEvent(Axis axis, List<Sticker> list_stickers, double angle, float ttl, RotationGrid grid) : this(axis, list_stickers, angle, ttl) {
            // Keys here are the current vertices, while Finish reads them by saved vertices, so
            // the two must be equal when this event is created.
            foreach (Sticker s in list_stickers)
                foreach (Vector3 v in s.GetVertices) {

                    Vector3 rot_v = axis.RotatePointAroundAxis(v, angle_res);              //координата после поворота
                    // Only face stickers snap to the grid. Others keep the exact rotated point.
                    dict_moves[v] = s.isFaceSticker ? grid.CorrectVector3(rot_v) : rot_v;  //стикеры грани выравниваются по сетке
                }
        }

        public void Update() {

            ttl -= Engine.DeltaTime; //идём по времени к условию ттл

            // Once time runs out, Finish places the exact targets whatever the eased angle has
            // reached.
            if (ttl <= 0) Finish(); //если время вышло, сразу устанавливаем стикеры в конечные позиции - завершаем.
            else {

                // Closes a third of the remaining angle per Update and never reaches it exactly:
                // pi/2 gives 0.52, then 0.87. So only Finish ends the event.
                angle += (0.33f * (angle_res - angle)); //если нет, плавно приближаемся к результирующему углу вращения

                // angle is the total turn from the starting pose, not a per-frame step.
                foreach (Sticker s in list_stickers) s.Rotate(axis, angle); //поворачиваем каждый стикер на заданный угол
            }
        }

        /// <summary>
        /// Can also be called early to jump straight to the end.
        /// </summary>
        public void Finish() {

            isFinished = true;  //конец - идём на выход

            foreach (Sticker s in list_stickers) { //идём по всем элементам листа

                //сдвигаем стикер через список вершин, чтобы избежать округлений - стикер с такими вершинами перемещается на место из dict_moves
                for (int j = 0; j < s.GetVertices.Length; j++) s.GetVertices[j] = dict_moves[s.GetVerticesSaved[j]];
                //стикер на новом месте - обновляем список сохранённых вершин
                s.Save();  
                s.RecalculateAllProjections();
            }
        }
    }
}
