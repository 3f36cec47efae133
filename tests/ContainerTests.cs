/*
 * Checks the wiring that Bll_IoCModule sets up: each BLL.Abstract interface except IStorageHelper
 * must resolve to its LogDecorator class when one exists, and ApiClient must resolve to the same
 * instance every time.
 */
using System.Linq;
using Autofac;
using BLL.Abstract;
using BLL.Concrete;
using Common.Concrete;
using Xunit;

namespace Tests
{
    public class ContainerTests
    {
        [Fact]
        public void EveryHelperResolvesThroughItsLogDecorator()
        {
            IoC.Initialize(new Bll_IoCModule());

            var services = typeof(IUserHelper).Assembly.GetTypes()
                .Where(x => x.IsInterface && x.Namespace == "BLL.Abstract" && x != typeof(IStorageHelper));
            foreach (var service in services)
            {
                var instance = IoC.Instance.Resolve(service);
                // The interface name loses its first letter and gains LogDecorator, so IUserHelper
                // gives BLL.Concrete.UserHelperLogDecorator; a null lookup means no decorator
                // exists, and the check falls back to the resolved type itself.
                var decorator = typeof(Bll_IoCModule).Assembly.GetType($"BLL.Concrete.{service.Name.Substring(1)}LogDecorator");
                Assert.IsType(decorator ?? instance.GetType(), instance);
            }
            Assert.Same(IoC.Instance.Resolve<ApiClient>(), IoC.Instance.Resolve<ApiClient>());
        }
    }
}
