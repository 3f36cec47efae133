namespace GUI.Views
{
    /// <summary>
    /// The make-call tab: a call from one of the user's phones, or a call back between two numbers.
    /// </summary>
    public partial class MakeCallView
    {
        public MakeCallView()
        {
            InitializeComponent();
        }
    }
}
