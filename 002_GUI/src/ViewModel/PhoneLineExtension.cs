/*
 * Turns event-based phone-line registration into an awaitable Task. The handler is attached before
 * RegisterPhoneLine, so no state change is missed. The task completes on RegistrationSucceeded and
 * faults on Error with the reason phrase, after which the handler removes itself; other states
 * leave it waiting.
 */
using System;

using Ozeki.VoIP;

using System.Threading.Tasks;



namespace GUI.ViewModel

{

    public static class PhoneLineExtension

    {

        public static Task RegisterPhoneLineAsync(this ISoftPhone softphone, IPhoneLine phoneLine)

        {

            var tcs = new TaskCompletionSource<RegState>();

            // Declared as null first so the lambda can refer to itself when unsubscribing.
            EventHandler<RegistrationStateChangedArgs> eh = null;

            eh = (object sender, RegistrationStateChangedArgs args) =>

            {

                if (args.State == RegState.RegistrationSucceeded)

                {

                    tcs.SetResult(args.State);

                    if (eh != null) phoneLine.RegistrationStateChanged -= eh;

                }

                else if (args.State == RegState.Error)

                {
                    tcs.SetException(new System.Exception(args.ReasonPhrase));

                    if (eh != null) phoneLine.RegistrationStateChanged -= eh;

                }

            };

            phoneLine.RegistrationStateChanged += eh;

            softphone.RegisterPhoneLine(phoneLine);

            return tcs.Task;

        }

    }

}
