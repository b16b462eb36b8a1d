// Stand-in for the HMI runtime's graphics API: plain in-memory screen objects, no drawing.
using System;
using System.Collections.Generic;
using Graphics.Objects.ScriptObjects;
using Kernel.Logic;

namespace Graphics
{
    public interface IGWindow
    {
        double Width { get; set; }
        double Height { get; set; }
        double Left { get; set; }
        double Top { get; set; }
        string Title { get; set; }
        void Maximize();
        void Minimize();
        void Restore();
        void Close();
        void Print(string title);
    }

    public interface IGDocumentWrapper
    {
        IGWindow getWindow();
        object getScriptGraphicObjectByName(string name);
    }

    public class GWindow : IGWindow
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public string Title { get; set; }
        public void Maximize() { }
        public void Minimize() { }
        public void Restore() { }
        public void Close() { }
        public void Print(string title) { }
    }

    /// <summary>
    /// A screen: its window and its objects, bound by name.
    /// </summary>
    public class GDocument : IGDocumentWrapper, ILogicalUnit
    {
        public readonly IGWindow Window = new GWindow();
        public readonly Dictionary<string, ScriptObject> Objects = new Dictionary<string, ScriptObject>();

        public IGWindow getWindow()
        {
            return Window;
        }

        public object getScriptGraphicObjectByName(string name)
        {
            ScriptObject found;
            return Objects.TryGetValue(name, out found) ? found : null;
        }
    }
}

namespace Graphics.Objects.ScriptObjects
{
    public interface IGroupbox : IDisposable
    {
    }

    public interface IButton : IDisposable
    {
    }

    public interface ILabel : IDisposable
    {
        string Text { get; set; }
    }

    public interface IComboBox : IDisposable
    {
        void InsertItem(string item);
        void RemoveAllItems();
        int SelectedIndex { get; set; }
        string SelectedText { get; }
    }

    public class ScriptObject : ILogicalUnit, IDisposable
    {
        public bool Disposed { get; private set; }

        public void Dispose()
        {
            Disposed = true;
        }
    }

    public class ScriptGroupbox : ScriptObject, IGroupbox
    {
    }

    public class ScriptButton : ScriptObject, IButton
    {
    }

    public class ScriptLabel : ScriptObject, ILabel
    {
        public string Text { get; set; }
    }

    public class ScriptComboBox : ScriptObject, IComboBox
    {
        public readonly List<string> Items = new List<string>();
        private int m_SelectedIndex = -1;

        /// <summary>
        /// Raised when another item is selected; the combo box is the sender.
        /// </summary>
        public event Action<ILogicalUnit> SelectionChanged;

        public void InsertItem(string item)
        {
            Items.Add(item);
        }

        public void RemoveAllItems()
        {
            Items.Clear();
            m_SelectedIndex = -1;
        }

        public int SelectedIndex
        {
            get { return m_SelectedIndex; }
            set
            {
                int old = m_SelectedIndex;
                m_SelectedIndex = value >= 0 && value < Items.Count ? value : -1;
                if (m_SelectedIndex != old && m_SelectedIndex >= 0 && SelectionChanged != null)
                {
                    SelectionChanged(this);
                }
            }
        }

        public string SelectedText
        {
            get { return m_SelectedIndex >= 0 ? Items[m_SelectedIndex] : ""; }
        }
    }
}
