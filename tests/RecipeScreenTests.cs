/*
 * Exercises the recipe screen logic in a temporary project folder that holds model A (tags T1,
 * T2), model B (T3), and two recipes of A under Rcps/A. xUnit builds a new instance for each test:
 * the constructor writes the files, switches the current directory and captures the console, and
 * Dispose undoes both and deletes the folder. Tests open the screen through Program.Open, then
 * drive the logic's handlers or the combo boxes. They check list items, labels, recipe files and
 * the captured output.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Example;
using Graphics;
using Graphics.Objects.ScriptObjects;
using Kernel.Logic;
using SmartView.CustomLogic;
using Xunit;

// The logic keeps its window statically and the stand-in its tag values: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class RecipeScreenTests : IDisposable
    {
        /// <summary>
        /// The Guid "N" format gives 32 hex digits without hyphens, a fresh folder for each test.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved before the constructor changes it, so Dispose can restore it.
        /// </summary>
        private readonly string m_OldFolder = Environment.CurrentDirectory;
        private readonly GDocument m_Document = new GDocument();
        private readonly StringWriter m_Output = new StringWriter();
        private readonly TextWriter m_OldOutput = Console.Out;

        public RecipeScreenTests()
        {
            // The stub's GetRecipeTags trims lines and drops blank ones, so "T1\nT2\n" gives
            // exactly T1 and T2.
            Write("Recipe/A.rcp", "T1\nT2\n");
            Write("Recipe/B.rcp", "T3\n");
            Write("Rcps/A/R1.rpf", "T1=10\nT2=20\n");
            Write("Rcps/A/R2.rpf", "T1=1\nT2=2\n");
            // Switched only after the files exist, because the stub resolves every path from the
            // current directory.
            Environment.CurrentDirectory = m_Folder;
            Console.SetOut(m_Output);
        }

        public void Dispose()
        {
            Console.SetOut(m_OldOutput);
            Environment.CurrentDirectory = m_OldFolder;
            // Windows refuses to delete a folder that is the process's current directory, which is
            // why the directory is restored first.
            Directory.Delete(m_Folder, true);
        }

        private void Write(string path, string text)
        {
            path = Path.Combine(m_Folder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        private string Read(string path)
        {
            return File.ReadAllText(Path.Combine(m_Folder, path));
        }

        private ScriptComboBox List(string name)
        {
            return (ScriptComboBox)m_Document.Objects[name];
        }

        private string Label(string name)
        {
            return ((ScriptLabel)m_Document.Objects[name]).Text;
        }

        /// <summary>
        /// Clicks, and answers the real dialog that the click shows.
        /// </summary>
        private static void Answer(DialogResult answer, Action click)
        {
            // A Windows Forms timer ticks through the message loop that a modal dialog runs, so it
            // fires while click() blocks. Every 100 ms it polls for an open form, then sets
            // DialogResult on the first one, which closes a modal dialog. Stopping the timer means
            // only one form is answered. If no dialog appears, click returns and the using block
            // disposes the timer.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    if (Application.OpenForms.Count > 0)
                    {
                        timer.Stop();
                        Application.OpenForms[0].DialogResult = answer;
                    }
                };
                timer.Start();
                click();
            }
        }

        [Fact]
        public void OpenListsModelsAndTheFirstModelsRecipesAndTags()
        {
            // A file named only ".rcp" and a non-.rcp file are added so the assertion shows that
            // neither becomes a model.
            Write("Recipe/.rcp", "T9\n");
            Write("Recipe/notes.txt", "");
            Program.Open(m_Document);
            Assert.Equal(new[] { "A", "B" }, List("CmBRecipeModel").Items);
            Assert.Equal("A", List("CmBRecipeModel").SelectedText);
            Assert.Equal(new[] { "R1", "R2" }, List("CmBRecipes").Items);
            Assert.Equal("R1", List("CmBRecipes").SelectedText);
            Assert.Equal(new[] { "T1", "T2" }, List("CmBRecipeTags").Items);
            Assert.Equal("T1", List("CmBRecipeTags").SelectedText);

            // The empty folder has no Recipe folder, and the stub's FindFilesName gives an empty
            // array for a missing folder.
            Directory.CreateDirectory(Path.Combine(m_Folder, "empty"));
            Environment.CurrentDirectory = Path.Combine(m_Folder, "empty");
            GDocument empty = new GDocument();
            Program.Open(empty);
            foreach (string name in new[] { "CmBRecipeModel", "CmBRecipes", "CmBRecipeTags" })
            {
                Assert.Empty(((ScriptComboBox)empty.Objects[name]).Items);
            }
        }

        [Fact]
        public void PickingAnotherModelListsOnlyItsRecipesAndTags()
        {
            // B gets a recipe here, so switching to it has something to list.
            Write("Rcps/B/R3.rpf", "T3=3\n");
            Program.Open(m_Document);
            // Setting the index raises SelectionChanged, which Open wired to the logic.
            List("CmBRecipeModel").SelectedIndex = 1;
            Assert.Equal(new[] { "R3" }, List("CmBRecipes").Items);
            Assert.Equal("R3", List("CmBRecipes").SelectedText);
            Assert.Equal(new[] { "T3" }, List("CmBRecipeTags").Items);
            Assert.Equal("T3", List("CmBRecipeTags").SelectedText);
        }

        [Fact]
        public void LoadMarksSuccessOrFailure()
        {
            ScrRecipeTpl02 logic = Program.Open(m_Document);
            logic.BtLoadRecipe_MouseUp(m_Document);
            Assert.Equal("ok", Label("LbLoadRecipe"));
            Assert.Contains("Loading Recipe: R1 ret: True", m_Output.ToString());

            // In this test model B has no recipe file, and the expected label is then "*".
            List("CmBRecipeModel").SelectedIndex = 1;
            logic.BtLoadRecipe_MouseUp(m_Document);
            Assert.Equal("*", Label("LbLoadRecipe"));
        }

        [Fact]
        public void SaveWritesTheLoadedValuesOnlyWhenAnsweredYes()
        {
            ScrRecipeTpl02 logic = Program.Open(m_Document);
            // R2 (T1=1, T2=2) is loaded into the stub's in-memory tag values before R1 is
            // selected. A save therefore writes R2's values into R1's file, making the write
            // visible.
            List("CmBRecipes").SelectedIndex = 1;
            logic.BtLoadRecipe_MouseUp(m_Document);
            List("CmBRecipes").SelectedIndex = 0;

            Answer(DialogResult.No, () => logic.BtSaveRecipe_MouseUp(m_Document));
            // After "No" the label was never set, so it is still null, and R1 keeps its original
            // values.
            Assert.Null(Label("LbSaveRecipe"));
            Assert.Equal("T1=10\nT2=20\n", Read("Rcps/A/R1.rpf"));

            Answer(DialogResult.Yes, () => logic.BtSaveRecipe_MouseUp(m_Document));
            Assert.Equal("ok", Label("LbSaveRecipe"));
            // File.WriteAllLines ends lines with Environment.NewLine, which is normalized here
            // before comparing.
            Assert.Equal("T1=1\nT2=2\n", Read("Rcps/A/R1.rpf").Replace(Environment.NewLine, "\n"));
            Assert.Contains("Saving Recipe: R1 ret: True", m_Output.ToString());
        }

        [Fact]
        public void CaptionsAreTranslated()
        {
            ScrRecipeTpl02 logic = Program.Open(m_Document);
            // The expected captions follow declaration order, as sorted by MetadataToken in
            // Program.Captions.
            Assert.Equal(new object[] { "Recipes:", "Recipe Models:", "Recipes:", "Tags in Recipe Model:", "Load Recipe", "Save Recipe" }, Program.Captions(logic));
        }

        [Fact]
        public void AHandlerRegisteredTwiceStandsOnceUntilUnregistered()
        {
            IDocumentLogic logic = Program.Open(m_Document);
            int changing = 0, changed = 0;
            ScreenTagChangingHandler onChanging = tag => changing++;
            ScreenTagChangedHandler onChanged = tag => changed++;
            Action raise = () =>
            {
                foreach (string name in new[] { "OnScreenTagChanging", "OnScreenTagChanged" })
                {
                    // The logic's non-public OnScreenTagChanging and OnScreenTagChanged are
                    // invoked by reflection with tag "T1", in that order.
                    typeof(ScrRecipeTpl02).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logic, new object[] { "T1" });
                }
            };
            logic.RegisterOnScreenTagChanging(onChanging);
            logic.RegisterOnScreenTagChanging(onChanging);
            logic.RegisterOnScreenTagChanged(onChanged);
            logic.RegisterOnScreenTagChanged(onChanged);
            raise();
            // Two registrations of each handler still count one call each.
            Assert.Equal(new[] { 1, 1 }, new[] { changing, changed });

            logic.UnregisterOnScreenTagChanging(onChanging);
            logic.UnregisterOnScreenTagChanged(onChanged);
            raise();
            // The counts stay at 1, so after one unregister neither handler is called again.
            Assert.Equal(new[] { 1, 1 }, new[] { changing, changed });
        }

        [Fact]
        public void ScreenTagLookupGivesNull()
        {
            IDocumentLogic logic = Program.Open(m_Document);
            Assert.Null(logic.getScreenTag("T1"));
            Assert.Null(logic.getScreenTagValue("#T1.Value"));
        }

        [Fact]
        public void StartupRunsTheServiceClient()
        {
            Program.Open(m_Document);
            // The stub's RunServiceClient prints this line to the captured console.
            Assert.Contains("Running service client: Startup", m_Output.ToString());
        }

        [Fact]
        public void CloseDisposesEveryControl()
        {
            Program.Open(m_Document).Dispose();
            // The count is 11: one group box, three combo boxes, five labels and two buttons, all
            // still in Objects after Dispose.
            Assert.Equal(11, m_Document.Objects.Count);
            Assert.All(m_Document.Objects.Values, control => Assert.True(control.Disposed));
        }
    }
}
