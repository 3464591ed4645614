using FenviRen.Interfaces;
using System;
using System.IO;
using System.Text;

namespace IXLALIOQueryGenerationConsole {
    public class RelationWrapper<RT> {
        public const string SVG_FILE_DIR = @"C:\Users\Public\GeneratedRelation\";
        public IRelation<RT> Relation { get; private set; }

        public RelationWrapper(IRelation<RT> r) {
            this.Relation = r;
        }

        public void Display() {
            Console.WriteLine(Relation);
        }

        /* save the relation to a txt file that could be imported to sqlite 
         * NOTE: the directory has to be created before save the file, otherwise you will not see the file in your file system.
        */
        public void SaveToFile(string fileName = "svgRelation.tbl") {
            if (!Directory.Exists(SVG_FILE_DIR)) {
                // create directory if necessary
                Directory.CreateDirectory(SVG_FILE_DIR);
            }
            // The directory constant ends with a backslash, so plain concatenation gives a valid
            // path, with fileName relative to it.
            string fullFileName = SVG_FILE_DIR + fileName;
            StringBuilder sb = new StringBuilder("");

            foreach(RT tuple in this.Relation.Tuples) {
                // Each tuple becomes one line with its fields joined by "|", the separator used
                // when importing into sqlite.
                sb.AppendLine(tuple.TupleToOutputString("|"));
            }

            try {
                // Any existing file is overwritten. Only IOException is caught and printed; other
                // exceptions reach the caller.
                File.WriteAllText(fullFileName, sb.ToString());
                Console.WriteLine(fullFileName + " created");
            } catch (IOException ex) {
                Console.WriteLine("{0}: The write operation could not " +
                   "be performed because the specified part of the " +
                   "file is locked.",
                   ex.GetType().Name);
            }
        }
    }
}
