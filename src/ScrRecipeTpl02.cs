/*
 * Drives a recipe screen. Setting Document caches the window and the named controls. OnOpen fills
 * the model combo from recipe files in the project. Choosing a model fills the recipe and tag
 * combos. The two buttons load or save the chosen recipe through SVRecipe and show the result in a
 * status label. The Func____ methods supply translated caption text. The Register/Unregister pairs
 * keep each handler subscribed at most once per event. The window reference is static, so all
 * instances share it.
 */
#region Using directives
using System;
using PHIFunctionLibrary.Libs;
using Graphics;
using Graphics.Objects.ScriptObjects;
using System.Linq;
using System.Collections.Generic;
using Kernel.Tag;
using System.Windows.Forms;
using Kernel.AppClient;
using Kernel.Logic;

using LanguageWrapper = LanguageEditor.LanguageRuntime;
#endregion

namespace SmartView.CustomLogic
{
    public class ScrRecipeTpl02 : IDocumentLogic, IDisposable
    {
        /// <summary>
        /// Static, so one Document assignment sets the window for every instance. Window, Width,
        /// Height, Left, Top, Title, Maximize, Minimize, Restore, Close and Print all read this
        /// field, so they throw NullReferenceException until Document has been set.
        /// </summary>
        private static IGWindow m_oWindow;

		/// <summary>
		/// Document Property
		/// </summary>
		public IGDocumentWrapper Document
		{
			// Write-only setter, and the only place the control fields are filled; every handler
			// below relies on it having run first. A name that isn't found gives a null field,
			// while an object of another type makes the cast throw.
			set
			{
				m_oWindow = value.getWindow();
			    m_GroupBox2 = (IGroupbox) value.getScriptGraphicObjectByName("GroupBox2");
			    m_CmBRecipes = (IComboBox) value.getScriptGraphicObjectByName("CmBRecipes");
			    m_CmBRecipeTags = (IComboBox) value.getScriptGraphicObjectByName("CmBRecipeTags");
			    m_Label2 = (ILabel) value.getScriptGraphicObjectByName("Label2");
			    m_Label3 = (ILabel) value.getScriptGraphicObjectByName("Label3");
			    m_Label4 = (ILabel) value.getScriptGraphicObjectByName("Label4");
			    m_BtLoadRecipe = (IButton) value.getScriptGraphicObjectByName("BtLoadRecipe");
			    m_LbLoadRecipe = (ILabel) value.getScriptGraphicObjectByName("LbLoadRecipe");
			    m_BtSaveRecipe = (IButton) value.getScriptGraphicObjectByName("BtSaveRecipe");
			    m_LbSaveRecipe = (ILabel) value.getScriptGraphicObjectByName("LbSaveRecipe");
			    m_CmBRecipeModel = (IComboBox) value.getScriptGraphicObjectByName("CmBRecipeModel");
			}
		}


	    private static IGWindow Window { get { return m_oWindow; } }

		/// <summary>
		/// Function was generated from the expression: ScriptWindow::Width
		/// </summary>
		private static double Width { get { return m_oWindow.Width; } set { m_oWindow.Width = value; } }

		/// <summary>
		/// Function was generated from the expression: ScriptWindow::Height
		/// </summary>
		private static double Height { get { return m_oWindow.Height; } set { m_oWindow.Height = value; } }

		/// <summary>
		/// Function was generated from the expression: ScriptWindow::Left
		/// </summary>
		private static double Left { get { return m_oWindow.Left; } set { m_oWindow.Left = value; } }

		/// <summary>
		/// Function was generated from the expression: ScriptWindow::Top
		/// </summary>
		private static double Top { get { return m_oWindow.Top; } set { m_oWindow.Top = value; } }

		/// <summary>
		/// Function was generated from the expression: ScriptWindow::Title
		/// </summary>
		private static string Title { get { return m_oWindow.Title; } set { m_oWindow.Title = value; } }


		private static void Maximize()
		{
			 m_oWindow.Maximize();
		}


		private static void Minimize()
		{
			 m_oWindow.Minimize();
		}


		private static void Restore()
		{
			 m_oWindow.Restore();
		}


		private static void Close()
		{
			 m_oWindow.Close();
		}


		private static void Print(string title)
		{
			 m_oWindow.Print(title);
		}


			/// <summary>
			/// Each control has a backing field set by the Document setter and a read-only
			/// accessor; handlers and Dispose go through the accessors.
			/// </summary>
			private IGroupbox m_GroupBox2;
			private IGroupbox GroupBox2
			{
				get
				{
					return m_GroupBox2;
				}
			}

			private IComboBox m_CmBRecipes;
			private IComboBox CmBRecipes
			{
				get
				{
					return m_CmBRecipes;
				}
			}

			private IComboBox m_CmBRecipeTags;
			private IComboBox CmBRecipeTags
			{
				get
				{
					return m_CmBRecipeTags;
				}
			}

			private ILabel m_Label2;
			private ILabel Label2
			{
				get
				{
					return m_Label2;
				}
			}

			private ILabel m_Label3;
			private ILabel Label3
			{
				get
				{
					return m_Label3;
				}
			}

			private ILabel m_Label4;
			private ILabel Label4
			{
				get
				{
					return m_Label4;
				}
			}

			private IButton m_BtLoadRecipe;
			private IButton BtLoadRecipe
			{
				get
				{
					return m_BtLoadRecipe;
				}
			}

			private ILabel m_LbLoadRecipe;
			private ILabel LbLoadRecipe
			{
				get
				{
					return m_LbLoadRecipe;
				}
			}

			private IButton m_BtSaveRecipe;
			private IButton BtSaveRecipe
			{
				get
				{
					return m_BtSaveRecipe;
				}
			}

			private ILabel m_LbSaveRecipe;
			private ILabel LbSaveRecipe
			{
				get
				{
					return m_LbSaveRecipe;
				}
			}

			private IComboBox m_CmBRecipeModel;
			private IComboBox CmBRecipeModel
			{
				get
				{
					return m_CmBRecipeModel;
				}
			}

			/// <summary>
			/// Screen tags are not stored here: the value passed in is discarded, and getScreenTag
			/// answers null for every name.
			/// </summary>
			public void setScreenTag(string varName, ScriptTagWrapper tag)
			{

			}

			public ScriptTagWrapper getScreenTag(string varName)
			{
				return null;

			}

        /// <summary>
        /// Turns an expression like "#Motor.Speed" into a runtime name. The part before the first
        /// dot ("#Motor") loses its '#' and is looked up as "Motor". The last '/' segment of that
        /// tag's _Name is kept, for example "Area/Motor" becomes "Motor". The remaining parts are
        /// re-joined, giving "Motor.Speed", which is passed to NormalizeRuntimeCall. Any exception
        /// on this path makes the method return null.
        /// </summary>
        public object getScreenTagValue(string screenTagExpr)
        {
            try
            {
                string[] values = new string[] { screenTagExpr };
                if (screenTagExpr.Contains('.'))
                {
                    values = screenTagExpr.Split('.');
                }

                // values[0] exists even without a dot, because the array starts with the whole
                // expression.
                string retMe = getScreenTag(values[0].Replace('#'.ToString(), ""))._Name.Split('/').Last();
                if (values.Length > 1)
                {
                    for (int i = 1; i < values.Length; i++)
                    {
                        retMe += "." + values[i];
                    }
                }
                return ScreenTagItem.NormalizeRuntimeCall(retMe);
            }
            catch
            {
            }

            return null;
        }

		#region ScreenTagChanging Event
		/// <summary>
		/// Raised when a screen tag is about to change.
		/// </summary>
		public event ScreenTagChangingHandler ScreenTagChanging;

		/// <summary>
		/// If an equal handler (same Method and Target) is already subscribed, it is removed first.
		/// Calling this twice with the same method therefore leaves one subscription, not two.
		/// </summary>
		public void RegisterOnScreenTagChanging(ScreenTagChangingHandler handler)
		{
			if (this.ScreenTagChanging == null)
			{
				this.ScreenTagChanging += handler;
			}
			else
			{
				UnregisterOnScreenTagChanging(handler);
				this.ScreenTagChanging += handler;
			}
		}

		/// <summary>
		/// Matches on Method and Target rather than delegate identity, so a freshly created
		/// delegate for the same method still removes the earlier one. GetInvocationList returns a
		/// copy, so removing entries inside the loop does not disturb the iteration. Every matching
		/// entry is removed.
		/// </summary>
		public void UnregisterOnScreenTagChanging(ScreenTagChangingHandler handler)
		{
			if (this.ScreenTagChanging != null)
			{
				foreach (Delegate eventDelegate in ScreenTagChanging.GetInvocationList())
				{
					if (((ScreenTagChangingHandler)eventDelegate).Method == handler.Method &&
						((ScreenTagChangingHandler)eventDelegate).Target == handler.Target)
					{
						ScreenTagChanging -= (ScreenTagChangingHandler)eventDelegate;
					}
				}
			}
		}

		/// <summary>
		/// Invokes every subscriber with the tag name; nothing happens when the list is empty.
		/// </summary>
		private void OnScreenTagChanging(string screenTag)
		{
			if (ScreenTagChanging != null)
			{
				ScreenTagChanging(screenTag);
			}
		}
		#endregion	

		#region ScreenTagChanged Event
		/// <summary>
		/// Raised when a screen tag has changed.
		/// </summary>
		public event ScreenTagChangedHandler ScreenTagChanged;

		/// <summary>
		/// Same replace-then-add rule as RegisterOnScreenTagChanging, applied to the changed event.
		/// </summary>
		public void RegisterOnScreenTagChanged(ScreenTagChangedHandler handler)
		{
			if (this.ScreenTagChanged == null)
			{
				this.ScreenTagChanged += handler;
			}
			else
			{
				UnregisterOnScreenTagChanged(handler);
				this.ScreenTagChanged += handler;
			}
		}

		/// <summary>
		/// Removes all entries whose Method and Target equal the given handler's, walking a copied
		/// invocation list.
		/// </summary>
		public void UnregisterOnScreenTagChanged(ScreenTagChangedHandler handler)
		{
			if (this.ScreenTagChanged != null)
			{
				foreach (Delegate eventDelegate in ScreenTagChanged.GetInvocationList())
				{
					if (((ScreenTagChangedHandler)eventDelegate).Method == handler.Method &&
						((ScreenTagChangedHandler)eventDelegate).Target == handler.Target)
					{
						ScreenTagChanged -= (ScreenTagChangedHandler)eventDelegate;
					}
				}
			}
		}

		private void OnScreenTagChanged(string screenTag)
		{
			if (ScreenTagChanged != null)
			{
				ScreenTagChanged(screenTag);
			}
		}
		#endregion	

		#region Dispose pattern
        private static bool IsRunningWeb = false;

		/// <summary>
		/// Disposes each control that was resolved and skips null ones. It then clears the static
		/// window, which affects every instance, because they all share that field.
		/// </summary>
		public void Dispose()
        {
            if(GroupBox2 != null) GroupBox2.Dispose();
            if(CmBRecipes != null) CmBRecipes.Dispose();
            if(CmBRecipeTags != null) CmBRecipeTags.Dispose();
            if(Label2 != null) Label2.Dispose();
            if(Label3 != null) Label3.Dispose();
            if(Label4 != null) Label4.Dispose();
            if(BtLoadRecipe != null) BtLoadRecipe.Dispose();
            if(LbLoadRecipe != null) LbLoadRecipe.Dispose();
            if(BtSaveRecipe != null) BtSaveRecipe.Dispose();
            if(LbSaveRecipe != null) LbSaveRecipe.Dispose();
            if(CmBRecipeModel != null) CmBRecipeModel.Dispose();

			m_oWindow = null;
		}
		#endregion

		/// <summary>
		/// Lists files under ProjectPath()\Recipe and keeps those containing ".rcp", cut at the
		/// first occurrence: "Line1.rcp" becomes "Line1". A name starting with ".rcp" gives index 0
		/// and is skipped, as is any name without the extension. The list is cleared first, so
		/// reopening does not duplicate entries.
		/// </summary>
		public void OnOpen(ILogicalUnit sender)
		{			
            CmBRecipeModel.RemoveAllItems();
            foreach (string file in SVFile.FindFilesName(SVApplications.ProjectPath()+ "\\" + "Recipe", null))
            {
                int indx = file.IndexOf(".rcp");
                if (indx > 0)
                {
                    CmBRecipeModel.InsertItem(file.Substring(0, indx));
                }
            }
            // Selects the first model so a model name is set for the later selection-based
            // lookups.
            CmBRecipeModel.SelectedIndex=0;


		}

		
		/// <summary>
		/// Caption text: the key "Recipes:" resolved through the language runtime, so the label
		/// follows the active language.
		/// </summary>
		public object Func____7505c902_2b4d_442e_9b55_0f503721c373(ITagProperty[] Dynamic_Tag_Var_For_Script)
		{
			return LanguageWrapper.GetValue("Recipes:");
		} 

		/// <summary>
		/// The empty array declares that the caption expression reads no tags; the same holds for
		/// each GetTags/GetScreenTags pair in this class.
		/// </summary>
		public ITagProperty[] GetTags7505c902_2b4d_442e_9b55_0f503721c373()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}

		public ITagProperty[] GetScreenTags7505c902_2b4d_442e_9b55_0f503721c373()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}



		
		/// <summary>
		/// Same pattern, with the key "Recipe Models:".
		/// </summary>
		public object Func____6dd6a33d_3c64_4d95_9e91_6566aee3d0f8(ITagProperty[] Dynamic_Tag_Var_For_Script)
		{
			return LanguageWrapper.GetValue("Recipe Models:");
		} 

		public ITagProperty[] GetTags6dd6a33d_3c64_4d95_9e91_6566aee3d0f8()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}

		public ITagProperty[] GetScreenTags6dd6a33d_3c64_4d95_9e91_6566aee3d0f8()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}



		
		public object Func____96d5ac03_3098_4a75_8606_f95ffb183655(ITagProperty[] Dynamic_Tag_Var_For_Script)
		{
			return LanguageWrapper.GetValue("Recipes:");
		} 

		public ITagProperty[] GetTags96d5ac03_3098_4a75_8606_f95ffb183655()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}

		public ITagProperty[] GetScreenTags96d5ac03_3098_4a75_8606_f95ffb183655()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}



		
		/// <summary>
		/// Same pattern, with the key "Tags in Recipe Model:".
		/// </summary>
		public object Func____bbb92b48_8387_4975_9a67_b392432a403a(ITagProperty[] Dynamic_Tag_Var_For_Script)
		{
			return LanguageWrapper.GetValue("Tags in Recipe Model:");
		} 

		public ITagProperty[] GetTagsbbb92b48_8387_4975_9a67_b392432a403a()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}

		public ITagProperty[] GetScreenTagsbbb92b48_8387_4975_9a67_b392432a403a()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}


		# region MouseEvents for Button: BtLoadRecipe


		/// <summary>
		/// Loads the chosen recipe into the chosen model and waits for the outcome. With model "M1"
		/// and recipe "Batch", the path passed is "..\Rcps\M1\Batch". The result is logged, and
		/// LbLoadRecipe shows "ok" on true and "*" on false.
		/// </summary>
		public void BtLoadRecipe_MouseUp(ILogicalUnit sender)
		{
            bool ret = false;

            ret = SVRecipe.LoadAndWait(CmBRecipeModel.SelectedText,"..\\Rcps\\" + CmBRecipeModel.SelectedText + "\\" + CmBRecipes.SelectedText);
            SVApplications.Output("Loading Recipe: " + CmBRecipes.SelectedText + " ret: " + ret.ToString());

            if (ret)
                LbLoadRecipe.Text = "ok";
            else
                LbLoadRecipe.Text = "*";
        }  
		
		/// <summary>
		/// Button caption, resolved from the key "Load Recipe".
		/// </summary>
		public object Func____8edda550_2c1e_4bce_ab5d_f69c5e298ced(ITagProperty[] Dynamic_Tag_Var_For_Script)
		{
			return LanguageWrapper.GetValue("Load Recipe");
		} 

		public ITagProperty[] GetTags8edda550_2c1e_4bce_ab5d_f69c5e298ced()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}

		public ITagProperty[] GetScreenTags8edda550_2c1e_4bce_ab5d_f69c5e298ced()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}
		#endregion


		# region MouseEvents for Button: BtSaveRecipe


		/// <summary>
		/// Asks for confirmation first; only a Yes answer saves, and No leaves the label unchanged.
		/// The path is built as in BtLoadRecipe_MouseUp ("..\Rcps\M1\Batch"), and the result is
		/// logged and shown as "ok" or "*" in LbSaveRecipe.
		/// </summary>
		public void BtSaveRecipe_MouseUp(ILogicalUnit sender)
		{
            DialogResult dialogResult = MessageBox.Show("Are you sure you want to save recipe: "+CmBRecipes.SelectedText+" ?", "Saving Recipe", MessageBoxButtons.YesNo);
            if (dialogResult == DialogResult.Yes)
            {
                bool ret = false;

                ret = SVRecipe.SaveAndWait(CmBRecipeModel.SelectedText, "..\\Rcps\\" + CmBRecipeModel.SelectedText + "\\" + CmBRecipes.SelectedText);
                SVApplications.Output("Saving Recipe: " + CmBRecipes.SelectedText + " ret: "+ret.ToString());

                if (ret)
                    LbSaveRecipe.Text = "ok";
                else
                    LbSaveRecipe.Text = "*";

            }
        } 
		
		/// <summary>
		/// Button caption, resolved from the key "Save Recipe".
		/// </summary>
		public object Func____a29cc9f0_1f49_481b_8bf2_fe802fd6d63a(ITagProperty[] Dynamic_Tag_Var_For_Script)
		{
			return LanguageWrapper.GetValue("Save Recipe");
		} 

		public ITagProperty[] GetTagsa29cc9f0_1f49_481b_8bf2_fe802fd6d63a()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}

		public ITagProperty[] GetScreenTagsa29cc9f0_1f49_481b_8bf2_fe802fd6d63a()
		{
			ITagProperty[] Dynamic_Tag_Var_For_Script = new ITagProperty[]
			{
			};
			return Dynamic_Tag_Var_For_Script;
		}
		#endregion


		# region MouseEvents for ComboBox: CmBRecipeModel


            /// <summary>
            /// Rebuilds both dependent lists for the new model. Both lists are emptied before
            /// refilling, so switching models never mixes entries.
            /// </summary>
            public void CmBRecipeModel_SelectionChanged(ILogicalUnit sender)
            {
                CmBRecipes.RemoveAllItems();
                 // Recipe files are read from ProjectPath() + "Rcps\M1\" for model "M1". Names are
                 // cut at the first ".rpf", so "Batch.rpf" becomes "Batch", and a name starting
                 // with ".rpf" is skipped.
                 foreach (string file in SVFile.FindFilesName(SVApplications.ProjectPath()+  "Rcps\\" + CmBRecipeModel.SelectedText + "\\", null))
                {
                    int indx = file.IndexOf(".rpf");
                    if (indx > 0)
                    {
                        CmBRecipes.InsertItem(file.Substring(0, indx));
                    }
                }
                // Selects the first recipe so the load and save buttons have a recipe name to use.
                CmBRecipes.SelectedIndex = 0;

                // Tag names come from SVRecipe for the model, not from files, and are shown for
                // display only.
                CmBRecipeTags.RemoveAllItems();
                // List all tags
                foreach (string tag in SVRecipe.GetRecipeTags(CmBRecipeModel.SelectedText))
                {
                    CmBRecipeTags.InsertItem(tag);
                }
                CmBRecipeTags.SelectedIndex=0;
            }

            /// <summary>
            /// Passes the key "Startup" to the service client helper; nothing else in this class
            /// calls it.
            /// </summary>
            public void Startup(ILogicalUnit sender)
            {
                RunServiceClientHelper.RunServiceClient("Startup");
            }
        #endregion
    }
}
