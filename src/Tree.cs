/*
 * Holds named items of type T in a dictionary, with an active flag that defaults to true. Add
 * rejects null items and duplicate names, and Replace rejects null items and unknown names. Both
 * only write a console message and leave the dictionary unchanged in those cases. Get refuses
 * every lookup while the tree is inactive, so disabling a tree hides all its items from Get even
 * though Contains and ItemList still see them.
 */
using System;
using System.Collections.Generic;

namespace Grand_Class_Melee
{
    public class Tree<T>
    {
        private bool m_isActive;
        private string m_name;
        private Dictionary<string,T> m_itemList;

        public bool IsActive
        {
            get
            {
                return this.m_isActive;
            }
            set
            {
                this.m_isActive = value;
            }
        }

        public string Name
        {
            get
            {
                return this.m_name;
            }
        }

        public Dictionary<string, T> ItemList
        {
            get
            {
                // This returns the live dictionary itself, so changes made through it skip the
                // null and duplicate checks in Add and Replace.
                return this.m_itemList;
            }
        }

        public Tree(string _name)
        {
            this.m_name = _name;
            this.m_itemList = new Dictionary<string, T>();
            this.IsActive = true;
        }

        public void Add(string _name, T _newItem)
        {
            // When T is a value type, this comparison is always false, so only reference or
            // nullable items can be rejected as null.
            if (_newItem == null)
            {
                Console.WriteLine(String.Format("Tree '{0}' cannot add item '{1}' because it is null", Name, _name));
            }
            else if (this.Contains(_name))
            {
                Console.WriteLine(String.Format("Tree '{0}' already contains item '{1}'", Name, _name));
            }
            else
            {
                this.m_itemList.Add(_name, _newItem);
            }
        }

        public void Replace(string _name, T _newItem)
        {
            if (_newItem == null)
            {
                Console.WriteLine(String.Format("Tree '{0}' cannot replace item '{1}' because it is null", Name, _name));
            }
            else if (!this.Contains(_name))
            {
                Console.WriteLine(String.Format("Tree '{0}' does not contain item '{1}'", Name, _name));
            }
            else
            {
                this.m_itemList[_name] = _newItem;
            }
        }

        public bool Contains(string _name)
        {
            return this.m_itemList.ContainsKey(_name);
        }

        public bool Get(string _name, out T _outItem)
        {
            // The active check comes first. An inactive tree returns false and default(T) even for
            // names it contains.
            if (!this.IsActive || !Contains(_name))
            {
                _outItem = default(T);
                return false;
            }
            _outItem = this.m_itemList[_name];
            return true;
        }
    }
}
