using Microsoft.Xna.Framework;
using System;

namespace Celeste.Mod.EllaFen {
    //ось, вокруг которой будет вращаться одна или несколько граней Рубика
    internal abstract class Axis {

        //3 точки для уравнения поверхности (не должны быть расположены на одной прямой)
        protected Vector3 p1, p2, p3; 

        //точка, вокруг которой будет вращаться частица
        protected Vector3 rotate_point;

        //параметры уравнения поверхности. Вычисляются в конструкторе по трём точкам
        protected float A, B, C, D;

        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        public RCMEnum_AxisType GetAxisType { get; private set; }    //тип данной оси
        public string GetDescription { get; private set; }          //по какой грани вращается ось
        /// <summary>
        /// Used by JournalMove as the modulus for turn counts: 4 for 90 degrees, 5 for 72, 3 for
        /// 120 and 2 for 180.
        /// </summary>
        public int GetCountRotates { get; private set; }            //сколько вращений нужно сделать, чтобы получить перестановку 
        /// <summary>
        /// Only subclasses set this. The base class leaves it false.
        /// </summary>
        public bool isRegisteredInJournal { get; protected set; }   //будет ли перестановка по данной оси регистрироваться в дневник

        /// <summary>
        /// p1, p2 and p3 must not be collinear, otherwise their cross product is zero and no normal
        /// exists. A, B, C and D describe the plane through the three points. GetVectorPos returns
        /// the sign of a point against that plane, which is 0 exactly on it.
        /// </summary>
        public Axis(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 rotate_point, RCMEnum_AxisType type, int cnt_turns, string description = "") {
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
            this.rotate_point = rotate_point;

            //нахождение уравнения поверхности по 3 точкам
            //значение записывается в параметры А, В, С и D
            Methods.GetSurfaceEquation(p1, p2, p3, ref A, ref B, ref C, ref D);

            //если описание - стандартное, то генерим его через тип axis
            if (description == "")  
                switch (type) {
                    // Only an empty description is replaced. Any other text, such as "?", is kept
                    // as given.
                    case RCMEnum_AxisType.Front: description = "F"; break;
                    case RCMEnum_AxisType.Back: description = "B"; break;
                    case RCMEnum_AxisType.Up: description = "U"; break;
                    case RCMEnum_AxisType.Down: description = "D"; break;
                    case RCMEnum_AxisType.Left: description = "L"; break;
                    case RCMEnum_AxisType.Right: description = "R"; break;
                    case RCMEnum_AxisType.UpLeft: description = "UL"; break;
                    case RCMEnum_AxisType.UpRight: description = "UR"; break;
                    case RCMEnum_AxisType.DownLeft: description = "DL"; break;
                    case RCMEnum_AxisType.DownRight: description = "DR"; break;
                    case RCMEnum_AxisType.AxisX: description = "X"; break;
                    case RCMEnum_AxisType.AxisY: description = "Y"; break;
                    case RCMEnum_AxisType.AxisZ: description = "Z"; break;
                    case RCMEnum_AxisType.RotateCenter: description = "C"; break;
                    case RCMEnum_AxisType.None: description = "-"; break;
                    default: description = "?"; break;
                }
            GetDescription = description;
            GetCountRotates = cnt_turns;
            GetAxisType = type;
        }

        //стикер на данной грани или нет. В реализации только для сфер и поверхностей
        public virtual bool isStickerOnAxis(Sticker sticker) => false;

        //функция, чтобы проверить, по какую сторону плоскости находится данная точка
        //строго говоря, это работает для любой плоскости, заданной уравнением, независимо от того, параллельна ли она какой-либо координатной плоскости.
        public int GetVectorPos(Vector3 v) => Math.Sign(A * v.X + B * v.Y + C * v.Z + D);

        //вращение точки вокруг заданной оси на заданный угол
        public virtual Vector3 RotatePointAroundAxis(Vector3 p, double angle) {
            //найти ось вращения
            Vector3 n = Vector3.Cross(p2 - p1, p3 - p1), norm = Vector3.Normalize(n);

            //вектор от точки поворота до точки, которую мы хотим повернуть
            Vector3 v = p - rotate_point;

            //косинус и синус угла поворота
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);

            // Rodrigues rotation about the line through rotate_point along the plane normal, with
            // the angle in radians. The direction follows cross(p2 - p1, p3 - p1), so swapping p2
            // and p3 reverses it. With a normal of (0,0,1), the point (1,0,0) turned by pi/2 goes
            // to (0,1,0) relative to rotate_point.
            return
                 rotate_point + v * cos
                 + Vector3.Cross(norm, v) * sin +
                 norm * (Vector3.Dot(norm, v) * (1 - cos));
        }
    }
}
