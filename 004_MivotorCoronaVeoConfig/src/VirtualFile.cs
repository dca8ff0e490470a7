/*
 * Wraps a file name and bases equality on that name alone, compared ordinally and
 * case-insensitively, with a matching hash code so hash-based collections agree with Equals.
 */
namespace Mivotor.CoronaVeo.Config
{
    public class VirtualFile
    {
        // Constructor
        public VirtualFile(string name)
        {
            Name = name;
        }

        // Properties
        public string Name { get; set; }
        // Functions
        public override bool Equals(object obj)
        {
            VirtualFile virtualFile = obj as VirtualFile;

            if (virtualFile == null)
            {
                return false;
            }

            // check name case insensitive
            if (string.Compare(virtualFile.Name, Name, System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same comparison as Equals, so "a.bin" and "A.BIN" hash alike; a null name
            // hashes to 0.
            return Name == null ? 0 : System.StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }
    }

}
