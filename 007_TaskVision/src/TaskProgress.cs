/*
 * Wraps a whole-number percentage and shows it as text with a percent sign, offering a fixed list
 * of five steps from 0 to 100.
 */
using System.Collections;

namespace TaskVision
{
	public class TaskProgress
    {
        private int m_Value;

        /// <summary>
        /// Builds a new list on each call, so changing one result leaves later calls unaffected.
        /// </summary>
        public static ArrayList GetValues()
        {
            ArrayList l = new ArrayList();
            l.Add(new TaskProgress(0));
            l.Add(new TaskProgress(25));
            l.Add(new TaskProgress(50));
            l.Add(new TaskProgress(75));
            l.Add(new TaskProgress(100));
            return l;
        }

        public TaskProgress(int value)
        {
            m_Value = value;
        }

        public int Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public string Text
        {
            // Nothing checks the range, so 75 gives "75%" and -5 gives "-5%".
            get { return m_Value.ToString() + "%"; }
        }

    }
}
