// Stand-in for the FlatRedBall engine, written from this game's calls: the named lists behind
// scenes, shape collections, emitter lists and animation chain lists. A list that belongs to a
// blank placeholder makes the item that a lookup asks for, once, and keeps it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FlatRedBall
{
    public interface INameable
    {
        string Name { get; set; }
    }

    public class NameableList<T> : Collection<T> where T : class, INameable
    {
        /// <summary>Makes a blank item of the given name; set only on a placeholder's lists.</summary>
        internal Func<string, T> MakeBlank;

        public new T this[int index]
        {
            get
            {
                while (MakeBlank != null && index >= Count)
                    Add(MakeBlank(null));
                return base[index];
            }
            set { base[index] = value; }
        }

        public T FindByName(string name)
        {
            foreach (T item in this)
                if (item.Name == name)
                    return item;
            if (MakeBlank == null)
                return null;
            T made = MakeBlank(name);
            Add(made);
            return made;
        }

        public List<T> FindAllWithNameContaining(string part)
        {
            List<T> found = new List<T>();
            foreach (T item in this)
                if (item.Name != null && item.Name.Contains(part))
                    found.Add(item);
            if (found.Count == 0 && MakeBlank != null)
                found.Add(FindByName(part));
            return found;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            (item as PositionedObject)?.ListsBelongingTo.Add(this);
        }

        protected override void RemoveItem(int index)
        {
            (this[index] as PositionedObject)?.ListsBelongingTo.Remove(this);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
                (item as PositionedObject)?.ListsBelongingTo.Remove(this);
            base.ClearItems();
        }
    }
}
