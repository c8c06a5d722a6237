/*
 * Marshals work onto the main thread through a SynchronizationContext captured once by Main.Set;
 * every other member first checks that Set ran and throws InvalidOperationException otherwise.
 * RunAsync(Action) uses Post and returns at once; the other overloads use Send, which blocks until
 * the delegate returns.
 */
using System.Diagnostics.CodeAnalysis;

namespace Obbevo.Application.Services;

public static class Threads
{
    public static class Main
    {
        private static SynchronizationContext _ctx = null!;

        /// <summary>
        /// Must run on the main thread, since it stores that thread's
        /// SynchronizationContext.Current; if that is null, _ctx stays null and Set can run again.
        /// </summary>
        public static void Set()
        {
            AllowOnlyFirstCall();
            _ctx = SynchronizationContext.Current!;
        }

        /// <summary>
        /// Runs the <paramref name="action"/> on the MAIN thread.
        /// Completes once the <paramref name="action"/> has run, or faults with what it threw.
        /// </summary>
        /// <param name="action"></param>
        public static Task RunAsync(Action action)
        {
            RequireInitCalled();
            var tcs = new TaskCompletionSource();

            // The TaskCompletionSource carries completion, or the exception the action threw, back
            // to whoever awaits the returned task.
            _ctx.Post(_ =>
            {
                try
                {
                    action();
                    tcs.SetResult();
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            }, null);

            return tcs.Task;
        }

        public static async Task RunAsync(Func<Task> func)
        {
            RequireInitCalled();

            var tcs = new TaskCompletionSource<Task>();

            // Send blocks only until func returns its Task, so just func's synchronous part has
            // run when the outer task completes.
            _ctx.Send(_ =>
            {
                tcs.SetResult(func());
            }, null);

            // The first await unwraps the already completed outer task; the second waits for
            // func's own Task and rethrows its exception.
            await await tcs.Task;
        }

        public static async Task<T> RunAsync<T>(Func<Task<T>> func)
        {
            RequireInitCalled();

            var tcs = new TaskCompletionSource<Task<T>>();

            _ctx.Send(_ =>
            {
                tcs.SetResult(func());
            }, null);

            return await await tcs.Task;
        }

        public static void Run(Action method)
        {
            RequireInitCalled();

            _ctx.Send(_ =>
            {
                method();
            }, null);
        }

        public static T Run<T>(Func<T> func)
        {
            RequireInitCalled();
            var result = default(T);

            // Send is synchronous, so result has been assigned by the time it returns.
            _ctx.Send(_ =>
            {
                result = func();
            }, null);

            return result!;
        }


        [MemberNotNull(nameof(_ctx))]
        private static void RequireInitCalled()
        {
            // A null _ctx means Set never ran or found no SynchronizationContext.
            if (_ctx is null)
                throw new InvalidOperationException("Call Main.Set exactly once from the main thread first");
        }

        private static void AllowOnlyFirstCall()
        {
            if (_ctx is not null)
                throw new InvalidOperationException("Main thread was already set. Call it exactly once.");
        }
    }
}
