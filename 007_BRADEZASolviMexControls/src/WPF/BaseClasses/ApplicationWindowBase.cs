/*
 * Base window that points the process working directory at the application folder and, when
 * disposed, collects every dependency object in its own logical tree and clears their bindings.
 * PrintLogicalTree fills the list that Dispose(bool) then reads, so collection happens before
 * clearing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BRADEZA.SolviMex.Controls.WPF.BaseClasses
{
    public class ApplicationWindowBase : Window, IDisposable
    {
        private int indentDepth;
        /// <summary>
        /// Filled by PrintLogicalTree. Entries accumulate across calls because nothing here empties
        /// the list.
        /// </summary>
        private List<DependencyObject> dep = new List<DependencyObject>();

        public ApplicationWindowBase()
        {
            // Relative file paths then resolve against the executable's folder rather than the
            // launch directory.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        public void PrintLogicalTree(object obj)
        {
            indentDepth++;
            if (obj is DependencyObject)
            {
                DependencyObject dependencyObject = (DependencyObject)obj;
                dep.Add(dependencyObject);

                IEnumerable children = LogicalTreeHelper.GetChildren((DependencyObject)obj);
                foreach (object child in children)
                {
                    PrintLogicalTree(child);
                }
            }
            indentDepth--;
        }

        #region IDisposable

        /// <summary>
        /// Runs only when Dispose() was not called. Passing false just marks the instance disposed
        /// without touching bindings.
        /// </summary>
        ~ApplicationWindowBase()
        {
            Dispose(false);
        }

        private bool disposed=false;

        public bool Disposed => disposed;

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    PrintLogicalTree(this);
                    for (int i = dep.Count - 1; i >= 0; i--)
                    {
                        System.Windows.Data.BindingOperations.ClearAllBindings(dep[i]);
                    }
                }
                disposed = true;
            }
        }
        #endregion IDisposable

    }
}
