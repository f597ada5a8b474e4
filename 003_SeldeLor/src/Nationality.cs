/*
 * Holds a nationality's code, name, Arabic name and telephone code.
 */
using System;

namespace SeldeLor
{
    public class Nationality
    {
       public String Code { get; set; }

        public String Name { get; set; }

        public String ArabicName { get; set; }

        public String TelCode { get; set; }
    }
}
