/*
 * Keeps a four-character seed and its numeric ID in the session and converts between them in base
 * 35. It can also push a Monocle random generator seeded with that ID, so puzzle randomness
 * follows the seed. The first seed comes from the save file's name. is_pushed pairs each push on
 * the Calc random stack with one pop.
 */
using Monocle;
using Celeste;
using System;
namespace Celeste.Mod.EllaFen
{
    class SeedController
    {
        public const string SEED_LETTERS = "0123456789ABCDEFGHIJKLMNPQRSTUVWXYZ";
        /// <summary>
        /// 35 to the power 4 gives 1,500,625 IDs, from 0 to 1,500,624, and each fits in SEED_LENGTH
        /// digits.
        /// </summary>
        const int CHAR_COUNT = 35;
        const int SEED_LENGTH = 4;
        /// <summary>
        /// True while this class has a generator pushed on the Calc random stack.
        /// </summary>
        static bool is_pushed;

        public static void Initialize()
        {
            if (EllaFenModule.Instance.Session.Seed == null || EllaFenModule.Instance.Session.Seed == "")
            {
                string s_dict = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                string name = SaveData.Instance.Name.ToUpper();
                int result = 0;
                // The name is read as a base-36 number with the first character lowest: "AB" gives
                // 10 + 11*36 = 406. Characters missing from s_dict add IndexOf's -1.
                for (int i = 0; i < name.Length; i++)
                {
                    int charPos = s_dict.IndexOf(name[i]);
                    result += charPos * (int)Math.Pow(s_dict.Length, i);
                }
                Calc.PushRandom(result);
                GenerateNewSeed();
                Calc.PopRandom();
            }
        }

        public static void GenerateNewSeed()
        {
            // Popping first means the new ID is drawn from the outer generator, not from one
            // seeded with the old ID.
            if (is_pushed) StopRandomizer();
            EllaFenModule.Instance.Session.SeedID = Calc.Random.Next(0, (int)Math.Pow(CHAR_COUNT, SEED_LENGTH));
            EllaFenModule.Instance.Session.Seed = ConvertIDtoSeed(EllaFenModule.Instance.Session.SeedID);
        }

        public static string ConvertIDtoSeed(int id)
        {
            string result = "";
            for (int i = 0; i < SEED_LENGTH; i++)
            {
                // The least significant digit comes first: 36 gives '1', then 1 gives '1', then
                // two '0's, so "1100".
                result += SEED_LETTERS[id % CHAR_COUNT];
                id /= CHAR_COUNT;
            }
            return result;
        }

        public static int ConvertSeedToID(string seed)
        {
            int result = 0;
            // Reads from the last character back, undoing ConvertIDtoSeed: "1100" gives 1*35+1 =
            // 36.
            for (int i = seed.Length - 1; i >= 0; i--)
            {
                result *= CHAR_COUNT;
                result += SEED_LETTERS.IndexOf(seed[i]);
            }
            return result;
        }

        public static string GetCurrentSeed()
        {
            return EllaFenModule.Instance.Session.Seed;
        }

        public static int GetCurrentSeedID()
        {
            return EllaFenModule.Instance.Session.SeedID;
        }

        public static void SetCurrentSeed(string seed_new)
        {
            EllaFenModule.Instance.Session.Seed = seed_new;
            EllaFenModule.Instance.Session.SeedID = ConvertSeedToID(seed_new);
        }

        public static void UpdateSeedEntities(Level level)
        {
            foreach (SeedLabel label in level.Entities.FindAll<SeedLabel>()) label.UpdateSeed();
            foreach (SeedComputer computer in level.Entities.FindAll<SeedComputer>()) computer.UpdateSeed();
        }

        public static void RestartRandomizer()
        {
            // Replacing any pushed generator restarts the sequence from the current seed ID,
            // unlike StartRandomizer, which keeps an existing one.
            if (is_pushed) Calc.PopRandom();
            Calc.PushRandom(GetCurrentSeedID());
            is_pushed = true;
        }

        public static void StartRandomizer()
        {
            if (is_pushed) return;
            Calc.PushRandom(GetCurrentSeedID());
            is_pushed = true;
        }

        public static void StopRandomizer()
        {
            if (!is_pushed) return;
            Calc.PopRandom();
            is_pushed = false;
        }
    }
}
