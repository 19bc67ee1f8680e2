/*
 * Lets a property grid edit a path through a modal open-file dialog, and the two subclasses change
 * only the dialog's filter, one to .config files and one to .dll and .exe assemblies.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Plex.Controls
{
    /// <summary>
    /// Property grid editor that opens a file dialog and returns the chosen path; a cancelled
    /// dialog keeps the old value.
    /// </summary>
    public class FileUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// The filter uses the dialog's "description|patterns" form, and subclasses override it to
        /// narrow the files the dialog lists.
        /// </summary>
        protected virtual string Filter
        {
            get { return "All files (*.*)|*.*"; }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Filter;
                // The dialog opens on the current path when the edited value is a string.
                dialog.FileName = value as string;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    return dialog.FileName;
                }
            }
            return value;
        }
    }

    public class ConfigurationFileUITypeEditor : FileUITypeEditor
    {
        protected override string Filter
        {
            get { return "Configuration files (*.config)|*.config"; }
        }
    }

    public class AssemblyUITypeEditor : FileUITypeEditor
    {
        protected override string Filter
        {
            get { return "Assemblies (*.dll;*.exe)|*.dll;*.exe"; }
        }
    }
}
