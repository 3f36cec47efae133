/*
 * Builds the application's Autofac container by registering the business-layer module and the GUI
 * module together.
 */
using Common.Concrete;
using BLL.Concrete;

namespace GUI.AppStart
{
    public class IoCConfig
    {
        public static void Initialize()
        {
            IoC.Initialize(
                new Bll_IoCModule(),
                new GUI_IoCModule());
        }
    }
}
