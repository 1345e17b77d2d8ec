/*
 * Holds a string key and value, with an integer view of the value.
 */
using System;

namespace TELBEZO.HIVE.PAL.Revit
{
    public class MyPair
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public int IntegerValue
        {
            get
            {
                return _intValue;
            }
            set
            {
                // Setting the integer also overwrites Value with its text, so 42 gives "42";
                // setting Value never updates the integer.
                _intValue = value;
                Value = Convert.ToString(value);
            }
        }
        int _intValue;
       
        public MyPair()
            : base()
        {
            Value = string.Empty;
        }
    }
}
