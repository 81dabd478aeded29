using System;

namespace TaskVision
{
    class ValidateIsraelID
    {
        /// <summary>
        /// Returns -1 when the ninth digit matches the computed check digit, otherwise the expected
        /// check digit (0 to 9). Parsing to int drops leading zeros and throws on non-numeric
        /// input; the padding then restores nine digits.
        /// </summary>
        public static int CheckLegalID(string checkID)
        {
            int tempval, i, sum, res;
            string staticString;
            int ret = -1;

            tempval = Convert.ToInt32(checkID);
            staticString = tempval.ToString();

            //  Padding missing zeros
            staticString = staticString.PadLeft(9, '0');

            sum = 0;

            //----------------------------------------------------------------------
            // Luhn algorithm summation.
            //
            // please read: http://en.wikipedia.org/wiki/Luhn_algorithm
            // In short: every digit at an odd position (counting from the right) will
            //           be added as-is. every digit at an even position will be doubled
            //           and the resulting digits will be added together. This implementation
            //           adds the digit sum of each doubled digit directly.
            //----------------------------------------------------------------------
            for (i = 1; i <= 8; i++)
            {
                if (i % 2 == 0)
                {

                    // Positions count from the left of the padded string, and the even ones are
                    // doubled: 7 becomes 14 and adds 1+4 = 5.
                    switch (Convert.ToInt32(staticString.Substring(i - 1, 1)))
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                            sum += Convert.ToInt32(staticString.Substring(i - 1, 1)) * 2;
                            break;
                        case 5:
                            sum++;
                            break;
                        case 6:
                            sum += 3;
                            break;
                        case 7:
                            sum += 5;
                            break;
                        case 8:
                            sum += 7;
                            break;
                        case 9:
                            sum += 9;
                            break;
                    }

                }
                else
                {
                    // fetch the current digit from the number
                    sum += Convert.ToInt32(staticString.Substring(i - 1, 1));
                }
            }
            // calculate the checksum digit
            res = (10 - (sum % 10)) % 10;

            // The outer modulo in the check digit maps a sum ending in 0 to 0 rather than 10; a
            // sum of 47 gives 3.
            if (res == Convert.ToInt32(staticString.Substring(8, 1)))
            {
                ret = -1;
            }
            else
            {
                ret = res;
            }

            return ret;
        }

        /// <summary>
        /// An 8-digit input is checked as if it had a leading zero.
        /// </summary>
        public static bool IsCorrectIDnumber(string IsraelID)
        {
            if (IsraelID.Trim().Length != 8 && IsraelID.Trim().Length != 9)
            {
                return false;
            }
            // Text that is not a whole number, or a negative one, is no ID.
            int number;
            if (!int.TryParse(IsraelID, out number) || number < 0)
            {
                return false;
            }
            if (CheckLegalID(number.ToString()) != -1)
            {
                return false;
            }
            return true;
        }
    }
}
