/*
 * Builds random passwords from up to four character classes using a cryptographic random number
 * generator. Both public entry points fill in default options that require all four classes,
 * reject options that prohibit every class, build the list of allowed classes, validate their
 * length arguments and then call a GeneratePassword overload. Each overload first inserts one
 * character for each required class. It then keeps inserting characters from a randomly chosen
 * allowed class at random positions until its stop condition holds: either a set length, or a
 * minimum length together with a minimum number of distinct characters. All random choices come
 * from Next, which draws unbiased integers by rejection sampling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CA.Core.Security.Cryptography.Private
{
    internal sealed class PasswordGenerationService : IPasswordGenerationService
    {
        private const string UpperCaseChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string LowerCaseChars = "abcdefghijklmnopqrstuvwxyz";
        private const string DigitChars = "0123456789";
        private const string NonAlphaNumericChars = "~!@#$%^&*()-+=?/<>|[]{}_ :;.,\\`";

        /// <summary>
        /// Defaults ask for at least 32 characters with at least 5 distinct ones; the result grows
        /// past the minimum when more characters are needed to reach the distinct count.
        /// </summary>
        public string GeneratePasswordWithMinimumLength(int minimumRequiredLength = 32, int minimumRequiredUniqueChars = 5, PasswordOptions options = default(PasswordOptions))
        {
            options = options ?? CreateDefaultOptions();
            ValidateOptions(options);
            List<string> charClasses = GenerateCharClasses(options);
            // Validation runs after the classes are built because the upper bound for distinct
            // characters is the total size of the allowed classes, which is 93 when all four are
            // allowed.
            ValidateParameters(charClasses.Select(c => c.Length).Sum(), minimumRequiredLength, minimumRequiredUniqueChars);
            return GeneratePassword(minimumRequiredLength, minimumRequiredUniqueChars, charClasses, options);
        }

        public string GeneratePasswordWithSetLength(int length = 8, PasswordOptions options = null)
        {
            options = options ?? CreateDefaultOptions();
            ValidateOptions(options);
            ValidateParameters(length);
            List<string> charClasses = GenerateCharClasses(options);
            return GeneratePassword(length, charClasses, options);
        }

        /// <summary>
        /// Any value other than Prohibit, including Require, makes a class available to the fill
        /// loop, in the order uppercase, lowercase, digit, non-alphanumeric.
        /// </summary>
        private List<string> GenerateCharClasses(PasswordOptions options)
        {
            var charClasses = new List<string>();

            if (options.Uppercase != CharacterOption.Prohibit)
            {
                charClasses.Add(UpperCaseChars);
            }

            if (options.Lowercase != CharacterOption.Prohibit)
            {
                charClasses.Add(LowerCaseChars);
            }

            if (options.Digit != CharacterOption.Prohibit)
            {
                charClasses.Add(DigitChars);
            }

            if (options.NonAlphanumeric != CharacterOption.Prohibit)
            {
                charClasses.Add(NonAlphaNumericChars);
            }
            return charClasses;
        }

        private string GeneratePassword(int minimumRequiredLength, int minimumRequiredUniqueChars, List<string> charClasses, PasswordOptions options = null)
        {
            var chars = new List<char>();

            AddRequiredAttributesToPassword(chars, options);

            // i starts at the number of required characters already inserted and rises by one per
            // insertion, so it tracks chars.Count; the distinct count is recomputed on every pass,
            // and drawing continues until both limits are met.
            for (int i = chars.Count(); !IsPasswordGenerationDone(i, chars, minimumRequiredLength, minimumRequiredUniqueChars); i++)
            {
                // A class is picked first and then a character within it, so each class is equally
                // likely whatever its size: with all four allowed, a given digit has chance 1/4 ×
                // 1/10 per draw and a given letter 1/4 × 1/26.
                string charClass = charClasses[GetRandomIndex(charClasses.Count)];
                InsertRandomChar(chars, charClass);
            }

            return new string(chars.ToArray());
        }

        private string GeneratePassword(int length, List<string> charClasses, PasswordOptions options = null)
        {
            var chars = new List<char>();
            AddRequiredAttributesToPassword(chars, options);

            for (int i = chars.Count(); !IsPasswordGenerationDone(i, length); i++)
            {
                string charClass = charClasses[GetRandomIndex(charClasses.Count)];
                InsertRandomChar(chars, charClass);
            }

            return new string(chars.ToArray());
        }

        /// <summary>
        /// Required characters go to random positions, so they do not stay at the front even though
        /// they are added first.
        /// </summary>
        private void AddRequiredAttributesToPassword(List<char> chars, PasswordOptions options)
        {
            if (options.Uppercase == CharacterOption.Require)
            {
                InsertRandomChar(chars, UpperCaseChars);
            }

            if (options.Lowercase == CharacterOption.Require)
            {
                InsertRandomChar(chars, LowerCaseChars);
            }

            if (options.Digit == CharacterOption.Require)
            {
                InsertRandomChar(chars, DigitChars);
            }

            if (options.NonAlphanumeric == CharacterOption.Require)
            {
                InsertRandomChar(chars, NonAlphaNumericChars);
            }
        }

        private static void ValidateParameters(int maxUniqueChars, int minimumRequiredLength, int minimumRequiredUniqueChars)
        {
            if (minimumRequiredLength <= 0)
            {
                throw new ArgumentOutOfRangeException("minimumRequiredLength", "Parameter needs to be larger than 0.");
            }
            if (minimumRequiredUniqueChars <= 0 || minimumRequiredUniqueChars > maxUniqueChars)
            {
                throw new ArgumentOutOfRangeException("minimumRequiredUniqueChars", string.Format("Parameter needs to be between 1 and {0}.", maxUniqueChars));
            }
        }

        private static void ValidateParameters(int length)
        {
            // The set-length variant enforces 8 as the minimum, which also leaves room for up to
            // four required characters.
            if (length < 8)
            {
                throw new ArgumentOutOfRangeException("length", "Parameter needs to be larger than, or equal to 8.");
            }
        }

        private static void ValidateOptions(PasswordOptions options)
        {
            if (options.Digit == CharacterOption.Prohibit &&
                options.Lowercase == CharacterOption.Prohibit &&
                options.Uppercase == CharacterOption.Prohibit &&
                options.NonAlphanumeric == CharacterOption.Prohibit)
            {
                throw new ArgumentException("Password options cannot prohibit all character types.");
            }
        }

        private static PasswordOptions CreateDefaultOptions()
        {
            return new PasswordOptions
            {
                Digit = CharacterOption.Require,
                Lowercase = CharacterOption.Require,
                NonAlphanumeric = CharacterOption.Require,
                Uppercase = CharacterOption.Require,
            };
        }

        private void InsertRandomChar(List<char> chars, string charClass)
        {
            // Insertion index ranges over the existing characters plus the end, so a new
            // character may also be appended after the last one.
            int insertIndex = GetRandomIndex(chars.Count + 1);
            char charToInsert = charClass[GetRandomIndex(charClass.Length)];

            chars.Insert(insertIndex, charToInsert);
        }

        private int GetRandomIndex(int itemCount)
        {
            return Next(0, itemCount);
        }

        private int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                throw new ArgumentOutOfRangeException("minValue");
            }
            // Equal bounds return minValue directly instead of drawing.
            if (minValue == maxValue)
            {
                return minValue;
            }

            // Results fall in [minValue, maxValue) as minValue plus a draw modulo diff; diff is
            // held as a long so the subtraction cannot overflow.
            long diff = maxValue - minValue;

            /****************************************
            * The code below offers an equal distribution of number generation
            * by rejecting values from the incomplete last range.
            * **************************************/
            var uint32Buffer = new byte[4];

            uint result;
            long max, remainder;

            do
            {
                this.randomNumberGenerator.GetBytes(uint32Buffer);
                result = BitConverter.ToUInt32(uint32Buffer, 0);

                // Worked example for diff = 10: max is 2^32 = 4294967296 and remainder is 6, so
                // draws of 4294967290 or more are rejected and each residue 0 to 9 keeps 429496729
                // possible draws.
                max = (1 + (long)UInt32.MaxValue);
                remainder = max % diff;
            } while (result >= max - remainder);

            return (int)(minValue + (long)result % diff);
        }

        private static bool IsPasswordGenerationDone(int currentLength, List<char> chars, int minimumRequiredLength, int minimumRequiredUniqueChars)
        {
            return currentLength >= minimumRequiredLength &&
                !(chars.Distinct().Count() < minimumRequiredUniqueChars);
        }

        private static bool IsPasswordGenerationDone(int currentLength, int length)
        {
            return currentLength >= length;
        }

        /// <summary>
        /// One generator instance per service object, shared by every call made on that object.
        /// </summary>
        private readonly RandomNumberGenerator randomNumberGenerator = RandomNumberGenerator.Create();
    }
}
