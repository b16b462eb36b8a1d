// Plays the HMI runtime's part for the recipe screen: builds the screen's objects on the
// stand-in, joins the logic to them, prints the captions, then turns commands into an operator's
// picks and clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Graphics;
using Graphics.Objects.ScriptObjects;
using SmartView.CustomLogic;

namespace Example
{
    /// <summary>
    /// Main runs a console loop over the recipe screen; Open and Captions are public so the tests
    /// build and read the screen the same way.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Creates the screen's objects and its logic and joins them as the runtime does.
        /// </summary>
        public static ScrRecipeTpl02 Open(GDocument document)
        {
            // Every control the logic may look up is registered before the logic is created,
            // because GDocument.getScriptGraphicObjectByName gives null for a name that is not in
            // Objects.
            document.Objects["GroupBox2"] = new ScriptGroupbox();
            foreach (string name in new[] { "CmBRecipeModel", "CmBRecipes", "CmBRecipeTags" })
            {
                document.Objects[name] = new ScriptComboBox();
            }
            foreach (string name in new[] { "Label2", "Label3", "Label4", "LbLoadRecipe", "LbSaveRecipe" })
            {
                document.Objects[name] = new ScriptLabel();
            }
            document.Objects["BtLoadRecipe"] = new ScriptButton();
            document.Objects["BtSaveRecipe"] = new ScriptButton();

            ScrRecipeTpl02 logic = new ScrRecipeTpl02();
            logic.Document = document;
            ((ScriptComboBox)document.Objects["CmBRecipeModel"]).SelectionChanged += logic.CmBRecipeModel_SelectionChanged;
            // The handler is attached before Startup and OnOpen run, so any selection they make on
            // the model list already reaches the logic.
            logic.Startup(document);
            logic.OnOpen(document);
            return logic;
        }

        /// <summary>
        /// The captions, in the order the logic declares them: each Func____&lt;id&gt; called with
        /// the result of its GetTags&lt;id&gt;.
        /// </summary>
        public static IEnumerable<object> Captions(object logic)
        {
            // GetMethods returns methods in no guaranteed order, so sorting by MetadataToken
            // restores declaration order.
            foreach (MethodInfo func in logic.GetType().GetMethods().Where(m => m.Name.StartsWith("Func____")).OrderBy(m => m.MetadataToken))
            {
                // Substring(8) strips the eight characters of "Func____", so Func____12 pairs with
                // GetTags12. Each Func____ method needs a public GetTags partner, otherwise
                // GetMethod gives null and the Invoke throws.
                object tags = logic.GetType().GetMethod("GetTags" + func.Name.Substring(8)).Invoke(logic, null);
                // Captions are computed lazily, one per step of the enumeration.
                yield return func.Invoke(logic, new[] { tags });
            }
        }

        private static void Show(GDocument document)
        {
            foreach (string name in new[] { "CmBRecipeModel", "CmBRecipes", "CmBRecipeTags" })
            {
                ScriptComboBox list = (ScriptComboBox)document.Objects[name];
                // The selected item is bracketed, so "A B" with index 0 prints "[A] B". With
                // SelectedIndex -1 nothing is bracketed.
                Console.WriteLine(name + ": " + string.Join(" ", list.Items.Select((item, i) => i == list.SelectedIndex ? "[" + item + "]" : item)));
            }
            Console.WriteLine("LbLoadRecipe: " + ((ScriptLabel)document.Objects["LbLoadRecipe"]).Text);
            Console.WriteLine("LbSaveRecipe: " + ((ScriptLabel)document.Objects["LbSaveRecipe"]).Text);
        }

        private static bool Select(GDocument document, string name, string item)
        {
            ScriptComboBox list = (ScriptComboBox)document.Objects[name];
            // Without this check, IndexOf would give -1. The setter would then clear the selection
            // silently, raising no event.
            if (!list.Items.Contains(item))
            {
                Console.WriteLine("\"" + item + "\" is not in " + name);
                return false;
            }
            // SelectionChanged fires only when the index really changes, so picking the item
            // already selected does nothing.
            list.SelectedIndex = list.Items.IndexOf(item);
            return true;
        }

        /// <summary>
        /// Marks the main thread as a single-threaded apartment, which Windows Forms UI such as a
        /// dialog requires.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // args[0] is the project folder. SVApplications.ProjectPath reads the current
            // directory on each call, so this must be set before Open. Running with no argument
            // throws IndexOutOfRangeException.
            Environment.CurrentDirectory = args[0];
            GDocument document = new GDocument();
            ScrRecipeTpl02 logic = Open(document);
            foreach (object caption in Captions(logic))
            {
                Console.WriteLine(caption);
            }
            Show(document);
            string line;
            // End of input (null) ends the loop as "quit" does, and both lead to Dispose.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // Splitting into at most two parts keeps spaces in names: "recipe My Recipe" gives
                // item "My Recipe".
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                // A bare "model" gives an empty item, which Select reports as missing unless a
                // list holds "".
                string item = words.Length > 1 ? words[1] : "";
                bool done = true;
                switch (words[0])
                {
                    case "model": done = Select(document, "CmBRecipeModel", item); break;
                    case "recipe": done = Select(document, "CmBRecipes", item); break;
                    case "load": logic.BtLoadRecipe_MouseUp(document.Objects["BtLoadRecipe"]); break;
                    case "save": logic.BtSaveRecipe_MouseUp(document.Objects["BtSaveRecipe"]); break;
                    default: Console.WriteLine("commands: model NAME, recipe NAME, load, save, quit"); done = false; break;
                }
                // The lists are reprinted only after a successful pick or a click. A failed pick
                // or an unknown command prints just its message.
                if (done)
                {
                    Show(document);
                }
            }
            logic.Dispose();
        }
    }
}
