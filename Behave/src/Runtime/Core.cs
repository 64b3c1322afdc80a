using System;

namespace Behave.Runtime
{
    public class Core
    {
        private static bool m_DidInit = false;

        /// <summary>
        /// Logs the version banner once per application domain; later calls return immediately. Not
        /// synchronised, so concurrent first calls may log twice.
        /// </summary>
        public static void Init()
        {
            if (m_DidInit) return;

            Resources.Log(String.Format("PriroVex Behave version {0} - {1}", Resources.Version, Resources.Copyright));

            m_DidInit = true;
        }
    }
}
