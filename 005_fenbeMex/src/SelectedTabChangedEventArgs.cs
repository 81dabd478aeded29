/*
 * Holds the newly selected tab and the previously selected one, both set once by the constructor
 * and exposed through read-only properties.
 */
namespace fenbeMex
{
    public class SelectedTabChangedEventArgs
    {
        private Tab m_tabSelected;
        private Tab m_tabPreviousSelected;

        public SelectedTabChangedEventArgs(Tab tabSelected, Tab tabPreviousSelected)
        {
            m_tabSelected = tabSelected;
            m_tabPreviousSelected = tabPreviousSelected;
        }

        public Tab SelectedTab
        {
            get { return m_tabSelected; }
        }
        public Tab PreviousSelectedTab
        {
            get { return m_tabPreviousSelected; }
        }
    }
}
