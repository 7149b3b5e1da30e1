/*
 * Reads numbers keyed by a single character from a text file under Content/, reopening the file
 * and scanning it from the top on every lookup.
 */
using System;
namespace Caos
{
    class FileReader
    {
        string line;
        string dir;
        /*
         * Constructors 
         */
        public FileReader(string d)
        {
            dir = "Content/" + d;
        }


        /*
         * Returns key value
         */
        public int getValueInt(Char key)
        {
            // Returns the first match, or -1 when no line starts with key; a line such as "w 640"
            // yields 640 because the value starts after the key and one separator character.
            int value = -1;
            using System.IO.StreamReader file = new System.IO.StreamReader(dir);
            while ((line = file.ReadLine()) != null)
            {
                if (line[0] == key)
                {
                    String subString = line.Substring(2);
                    value = Convert.ToInt32(subString);
                    break;
                }
            }
            return value;
        }
        public float getValueFloat(Char key)
        {
            float value = -1;
            using System.IO.StreamReader file = new System.IO.StreamReader(dir);
            while ((line = file.ReadLine()) != null)
            {
                if (line[0] == key)
                {
                    String subString = line.Substring(2);
                    // float.Parse uses the current culture's decimal separator.
                    value = float.Parse(subString);
                    break;
                }
            }
            return value;
        }
    }
}
