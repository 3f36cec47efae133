/*
 * Base for the logging decorators: it keeps the wrapped instance and a static logger named after
 * T's full name, one logger per closed type T.
 */
using NLog;

namespace BLL.Concrete
{
    public abstract class BaseLogDecorator<T>
    {
        protected T Instance { get; }

        protected static readonly ILogger Logger = LogManager.GetLogger(typeof(T).FullName);
        
        protected BaseLogDecorator(T instance)
        {
            Instance = instance;
        }

            
    }
}
