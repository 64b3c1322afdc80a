/*
 * Holds a named result and an enabled flag that the debugger attaches to a tree. Two overrides are
 * equal when their names match, whatever their value or flag, and the hash uses the name too.
 */
using System;
using Behave.Runtime;
using UnityEngine;

namespace Behave.Debugger
{
    [Serializable]
    public class Override
    {
        private string m_Name;
        /// <summary>
        /// New overrides start as Success and enabled.
        /// </summary>
        private BehaveResult m_Value = BehaveResult.Success;
        private bool m_Enabled = true;

        public Override(string name)
        {
            this.m_Name = name;
        }

        public string Name { get { return m_Name; } }
        public virtual BehaveResult Value { get { return m_Value; } set { m_Value = value; } }
        public virtual bool Enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public override bool Equals(object other)
        {
            return (other is Override) && m_Name.Equals(((Override)other).m_Name);
        }

        public override int GetHashCode()
        {
            return m_Name.GetHashCode();
        }
    }
}
