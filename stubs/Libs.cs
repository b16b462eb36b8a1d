// Stand-in for the HMI runtime's function library: the project folder, its files and its recipes,
// worked on real files. A recipe model is <project>/Recipe/<model>.rcp, one tag name a line; a
// recipe is a .rpf file, one "tag=value" a line. The tag values live here, in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PHIFunctionLibrary.Libs
{
    public static class SVApplications
    {
        public static string ProjectPath()
        {
            return Environment.CurrentDirectory + Path.DirectorySeparatorChar;
        }

        public static void Output(string line)
        {
            Console.WriteLine(line);
        }
    }

    public static class SVFile
    {
        /// <summary>
        /// The screen builds paths with backslashes; this machine's separator takes their place.
        /// </summary>
        internal static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The names, without folder, of the files in folder that match filter (null: all).
        /// </summary>
        public static string[] FindFilesName(string folder, string filter)
        {
            folder = LocalPath(folder);
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            string[] names = Directory.GetFiles(folder, filter ?? "*").Select(Path.GetFileName).ToArray();
            Array.Sort(names, StringComparer.Ordinal);
            return names;
        }
    }

    public static class SVRecipe
    {
        private static readonly Dictionary<string, string> TagValues = new Dictionary<string, string>();

        private static string ModelFile(string model)
        {
            return Path.Combine(SVApplications.ProjectPath(), "Recipe", model + ".rcp");
        }

        /// <summary>
        /// recipe is a path without extension, relative to the Recipe folder.
        /// </summary>
        private static string RecipeFile(string recipe)
        {
            return Path.GetFullPath(Path.Combine(SVApplications.ProjectPath(), "Recipe", SVFile.LocalPath(recipe) + ".rpf"));
        }

        public static string[] GetRecipeTags(string model)
        {
            string file = ModelFile(model);
            if (!File.Exists(file))
            {
                return new string[0];
            }
            return File.ReadAllLines(file).Select(line => line.Trim()).Where(line => line != "").ToArray();
        }

        public static bool LoadAndWait(string model, string recipe)
        {
            string file = RecipeFile(recipe);
            if (!File.Exists(ModelFile(model)) || !File.Exists(file))
            {
                return false;
            }
            string[] tags = GetRecipeTags(model);
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && tags.Contains(line.Substring(0, eq)))
                {
                    TagValues[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
            return true;
        }

        public static bool SaveAndWait(string model, string recipe)
        {
            if (!File.Exists(ModelFile(model)))
            {
                return false;
            }
            string file = RecipeFile(recipe);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, GetRecipeTags(model).Select(tag => tag + "=" + (TagValues.ContainsKey(tag) ? TagValues[tag] : "")));
            return true;
        }
    }
}
