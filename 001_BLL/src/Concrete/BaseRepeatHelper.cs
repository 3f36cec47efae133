namespace BLL.Concrete
{
    using System;
    using System.Threading.Tasks;

    /// <summary/>
    internal abstract class BaseRepeatHelper
    {
        #region Fields

        /// <summary>
        /// Holds the loop task started by Run; null until Run is first called.
        /// </summary>
        protected Task RepeatTask;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// Delay time between repeat iteration.
        /// </summary>
        public abstract TimeSpan DelayTime { get; }

        /// <summary>
        /// Repeat task function.
        /// </summary>
        protected abstract void Iteration();

        /// <summary>
        /// Indicate repeat task is complete or no.
        /// </summary>
        public bool IsBusy => RepeatTask != null && !RepeatTask.IsCompleted;

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Run repeat task.
        /// </summary>
        public virtual void Run()
        {
            // Calling Run again starts a second loop and replaces the reference, while the earlier
            // loop keeps running.
            RepeatTask = Task.Run(() => RepeatTaskFunction());
        }

        /// <summary/>
        protected virtual async Task RepeatTaskFunction()
        {
            // The loop has no exit or cancellation, so RepeatTask never completes and IsBusy stays
            // true once running.
            while (true)
            {
                try
                {
                    Iteration();
                }
                catch (Exception exception)
                {
                    // Exceptions are passed to the handler so that one failed iteration does not
                    // end the loop.
                    ExceptionHandle(exception);
                }

                // The delay counts from the end of each iteration, so the period is the iteration
                // time plus DelayTime.
                await Task.Delay(DelayTime);
            }
        }

        /// <summary>
        /// Handle for exceptions in repeat task.
        /// </summary>
        protected virtual void ExceptionHandle(Exception exception)
        { }

        #endregion //Methods
    }
}
