/*
 * Appends numbers to a StringBuilder digit by digit, without building an intermediate string.
 * Every overload ends in one of three workers. Unsigned integers are written in bases up to 16
 * with left padding. Signed integers add a minus sign and delegate to the unsigned worker. Floats
 * are rounded, split into integer and fraction parts, and written as two integers around a decimal
 * point. Each overload returns the same builder, so calls can be chained.
 */
using System;
using System.Linq;
using System.Text;

namespace Starcrossed
{
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Digits are looked up by remainder, so base_val must be 16 or less.
        /// </summary>
        private static readonly char[] ms_digits = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
        private static readonly uint ms_default_decimal_places = 5;
        private static readonly char ms_default_pad_char = '0';
        #region public extension methods

        /// <summary>
        /// base_val must be at least 2: a base of 1 never ends the digit-counting loop, and 0
        /// divides by zero.
        /// </summary>
        public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val, uint pad_amount, char pad_char, uint base_val)
        {
            uint num_digits = 0;
            uint copy_of_uint_val = uint_val;

            // determine number of digits for conversion
            do
            {
                copy_of_uint_val /= base_val;
                // The do-while counts zero as one digit.
                ++num_digits;
            } while (copy_of_uint_val > 0);

            // append padding if needed
            string_builder.Append(pad_char, (int)Math.Max(pad_amount, num_digits));

            // keep track of current string builder length to speedup insertion
            int current_index = string_builder.Length;

            // append integer value
            while (num_digits > 0)
            {
                --current_index;
                // This fills the reserved characters from right to left. For example, 42 with pad
                // 4 and '0' reserves "0000", then writes 2 and 4 to give "0042"; any unused
                // padding stays in front.
                string_builder[current_index] = ms_digits[uint_val % base_val];
                uint_val /= base_val;
                --num_digits;
            }

            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val)
        {
            Concat(string_builder, uint_val, 0, ms_default_pad_char, 10);
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val, uint pad_amount)
        {
            Concat(string_builder, uint_val, pad_amount, ms_default_pad_char, 10);
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val, uint pad_amount, char pad_char)
        {
            Concat(string_builder, uint_val, pad_amount, pad_char, 10);
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, int int_val, uint pad_amount, char pad_char, uint base_val)
        {
            if (int_val < 0)
            {
                // The sign goes before the padding, so -7 with pad 3 gives "-007".
                string_builder.Append('-');

                // do not swap aboves operands "cause " '- MinValue' overflow "stay MinValue"
                uint abs_value = (uint)(-(1 + int_val) + 1);
                // For -5 this gives -(1 + -5) + 1 = 5. For int.MinValue, with default unchecked
                // arithmetic, the +1 wraps the int to MinValue, and the cast then yields
                // 2147483648.
                Concat(string_builder, abs_value, pad_amount, pad_char, base_val);
            }
            else
            {
                Concat(string_builder, (uint)int_val, pad_amount, pad_char, base_val);
            }

            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, int int_val)
        {
            Concat(string_builder, int_val, 0, ms_default_pad_char, 10);
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, int int_val, uint pad_amount)
        {
            Concat(string_builder, int_val, pad_amount, ms_default_pad_char, 10);
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, int int_val, uint pad_amount, char pad_char)
        {
            Concat(string_builder, int_val, pad_amount, pad_char, 10);
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, float float_val, uint decimal_places, uint pad_amount, char pad_char)
        {
            if (0 == decimal_places)
            {
                // Rounds half away from zero by hand: 2.5 gives 3 and -2.5 gives -3.
                int int_val = (float_val >= 0) ? ((int)(float_val + 0.5f)) : ((int)(float_val - 0.5f));
                Concat(string_builder, int_val, pad_amount, pad_char);
            }
            else
            {
                // round before the value is split, so that a carry reaches the integer part
                float_val = (float)Math.Round(float_val, (int)Math.Min(decimal_places, 15), MidpointRounding.AwayFromZero);
                // The cast truncates toward zero, so -1.3 gives -1, and the fraction is taken as
                // an absolute value below.
                int int_val = (int)float_val;
                uint decimal_pad = decimal_places;

                // the integer part of a value between -1 and 0 is 0, which carries no sign
                if (float_val < 0 && int_val == 0)
                {
                    string_builder.Append('-');
                }
                // pad_amount pads only the integer part.
                Concat(string_builder, int_val, pad_amount, pad_char);
                string_builder.Append('.');

                // get positive value of decimal part (if value is negative)
                float dec_float_val = System.Math.Abs(float_val - int_val);

                do
                {
                    // This shifts the fraction left by decimal_places digits, so 3.14 with 2
                    // places gives about 14.0.
                    dec_float_val *= 10.0f;
                    --decimal_places;
                }
                while (decimal_places > 0);

                // Float error after the multiply can leave a value like 13.99…; adding 0.5 before
                // truncating recovers 14.
                dec_float_val += 0.5f;

                // Padding to decimal_pad keeps the fraction's leading zeros, so 1.05 at 2 places
                // writes "1.05" rather than "1.5".
                Concat(string_builder, (uint)dec_float_val, decimal_pad, '0');
            }
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, float float_val)
        {
            // The defaults are 5 decimal places and no integer padding.
            Concat(string_builder, float_val, ms_default_decimal_places, 0, ms_default_pad_char);
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, float float_val, uint decimal_places)
        {
            Concat(string_builder, float_val, decimal_places, 0, ms_default_pad_char);
            return string_builder;
        }
        public static StringBuilder Concat(this StringBuilder string_builder, float float_val, uint decimal_places, uint pad_amount)
        {
            Concat(string_builder, float_val, decimal_places, pad_amount, ms_default_pad_char);
            return string_builder;
        }

        #endregion
    }
}
