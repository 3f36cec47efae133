using Autofac;

namespace Common.Concrete
{
    /// <summary>
    /// The program's one container, built once at start from the modules of each layer.
    /// </summary>
    public static class IoC
    {
        public static IContainer Instance { get; private set; }

        public static void Initialize(params Module[] modules)
        {
            var builder = new ContainerBuilder();
            foreach (var module in modules)
            {
                builder.RegisterModule(module);
            }
            Instance = builder.Build();
        }
    }
}
