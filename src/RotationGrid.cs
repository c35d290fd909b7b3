using Microsoft.Xna.Framework;

namespace Celeste.Mod.EllaFen { 

    //grid, на который будут ложиться стикеры, чтобы грани стыковались друг с другом в точности
    internal class RotationGrid {

        /// <summary>
        /// With an empty grid, CorrectValue returns float.MaxValue.
        /// </summary>
        private float[] grid_coords;

        //params float[] - возможность запулить огромный массив чисел, не задумываясь о их количестве - и без new float[](...)
        public RotationGrid(params float[] values) => grid_coords = values;

        //конвертация Vector3  - привести точку с любыми координатами к точному приближению с результирующей точкой
        public Vector3 CorrectVector3(Vector3 v) => new Vector3(CorrectValue(v.X), CorrectValue(v.Y), CorrectValue(v.Z));

        //поиск наиболее подходящего значения, приближающего float val к точному, указанному в rotateGrid
        public float CorrectValue(float val) {

            float ans = float.MaxValue; //лучший вариант приближения

            float cd = float.MaxValue, d; //начальное расстояние между лучшим значением и текущим + текущее расстояние между val и координатой val

            foreach (float v in grid_coords) {

                //нахождение расстояния между val и элементом листа grid
                d = System.Math.Abs(v - val);

                //проверка, обновить ли минимальное значение с текущим параметрами
                if (cd > d) {
                    // The comparison is strict, so on a tie the value listed earlier wins. With a
                    // grid of (-1, 0, 1), 0.5 maps to 0.
                    cd = d;
                    ans = v;    //если текущее вычисленное расстояние кратчайшее в этом цикле, то запоминаем его
                }
            }

            return ans;
        }
    }
}
