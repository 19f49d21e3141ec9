/*
 * Adds items one at a time through Add, so a bound list raises a change notification for each
 * item.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Infra.Typy
{
    /// <summary>Lista obiektów do wiązania z BindingSource.</summary>
    public class ObjectBindingList<T> : BindingList<T>
    {
        public void AddRange(IEnumerable<T> elementy)
        {
            foreach (T element in elementy)
            {
                this.Add(element);
            }
        }
    }
}
