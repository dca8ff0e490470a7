// Short example of part 009: builds modules from parameter values and reads them back.
//   mono bin/PalplusModulesExample.exe [line ...]      (no arguments: lines from standard input)
// A line is "types" (lists every module class with its TypeName and attribute key) or
// "<TypeName> [key=value ...]"; a value is true/false, an integer, x,y,z (vector) or a number with a
// unit such as 2.5mm (quantity); anything else is kept as text.
namespace PalplusModulesExample
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using Telbezo.Palplus.Integration.Driver.Entities;
    using Telbezo.Palplus.Integration.Driver.Implementation.Objects.Definitions;
    using Telbezo.Palplus.Integration.Driver.Implementation.Objects.Modules;

    public static class Program
    {
        public static int Main(string[] args)
        {
            // Each argument is one line.
            IEnumerable<string> lines = args.Length > 0 ? args : ReadLines();
            int errors = 0;
            // Lines are trimmed. Empty lines and lines starting with # are skipped, so words[0]
            // below always exists.
            foreach (string line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                Console.WriteLine("> " + line);
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words[0] == "types")
                {
                    ListTypes();
                    continue;
                }
                var parameters = new Dictionary<string, object>();
                foreach (string word in words.Skip(1))
                {
                    // The split is at the first '=' only, so a value may itself contain '='. A
                    // word without '=' maps to null, and a repeated key keeps its last value.
                    string[] pair = word.Split(new[] { '=' }, 2);
                    parameters[pair[0]] = pair.Length > 1 ? Parse(pair[1]) : null;
                }
                DynamicModule module;
                try
                {
                    module = DynamicModule.Create(words[0], parameters);
                }
                catch (ArgumentException e)
                {
                    // Only the first line of the exception message is printed.
                    Console.WriteLine("  " + e.Message.Split('\n')[0]);
                    errors++;
                    continue;
                }
                Console.WriteLine("  " + module.GetType().Name);
                // DeclaredOnly lists just the properties of the module's own class, not inherited
                // ones.
                foreach (PropertyInfo property in module.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    string text;
                    try
                    {
                        object value = property.GetValue(module, null);
                        text = value == null ? "null" : value.ToString();
                    }
                    catch (TargetInvocationException e)
                    {
                        // A throwing getter arrives wrapped in TargetInvocationException. It is
                        // shown by the inner type name, and the listing goes on.
                        text = "throws " + e.InnerException.GetType().Name;
                    }
                    Console.WriteLine("  " + property.Name + " = " + text);
                }
            }
            // Exit code 1 only if some Create failed. Throwing getters do not count.
            return errors == 0 ? 0 : 1;
        }

        private static IEnumerable<string> ReadLines()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                yield return line;
            }
        }

        private static void ListTypes()
        {
            // Only DynamicModule subclasses in DynamicModule's own assembly are listed.
            foreach (Type type in typeof(DynamicModule).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(DynamicModule))).OrderBy(t => t.Name))
            {
                var attribute = (DriverModelObjectAttribute)Attribute.GetCustomAttribute(type, typeof(DriverModelObjectAttribute));
                // Every listed class needs a public static TypeName and a
                // DriverModelObjectAttribute. Without either, this throws.
                string typeName = (string)type.GetProperty("TypeName", BindingFlags.Public | BindingFlags.Static).GetValue(null, null);
                Console.WriteLine("  {0,-40} {1} {2}", type.Name, typeName,
                    attribute.DescriptionKey == typeName ? "= attribute key" : "!= attribute key " + attribute.DescriptionKey);
            }
        }

        private static object Parse(string text)
        {
            bool flag;
            int number;
            double[] xyz;
            // The order of tests decides the type. "true" gives a bool, "5" an int, "1,2,3" a
            // vector and "2.5mm" a quantity. A bare "2.5" matches none of them and stays text,
            // because the quantity pattern needs a unit.
            Match quantity = Regex.Match(text, @"^(-?[0-9.]+)([A-Za-z%/]+)$");
            if (bool.TryParse(text, out flag)) return flag;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) return number;
            if ((xyz = Numbers(text)) != null) return new EuclideanVector(xyz[0], xyz[1], xyz[2]);
            double value;
            if (quantity.Success && double.TryParse(quantity.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return new Quantity(value, quantity.Groups[2].Value);
            return text;
        }

        private static double[] Numbers(string text)
        {
            string[] parts = text.Split(',');
            var values = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])) return null;
            }
            // Only exactly three numbers make a vector. "1,2" returns null, and the text is tried
            // as a quantity next.
            return values.Length == 3 ? values : null;
        }
    }
}
