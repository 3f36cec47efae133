/*
 * Builds a URL from a template by replacing placeholders with fields of a call, and compares two
 * snapshots of a call to detect answering and other changes. Each field's placeholder name is the
 * text of its DescriptionAttribute, read through a lambda expression. A field is substituted as
 * "<name>" with its whole value or as "<name:N>" with its last N characters. The public
 * ProcessUrlParameters runs the private overload once per field, feeding each result into the next
 * step.
 */
using Common.Models.Call;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace GUI.Helpers
{
    static class CRMHelper
    {
        #region Public Methods
        /// <summary>
        /// Returns the accessed member's name in lower case, e.g. () =&gt; call.Caller gives
        /// "caller", or an empty string when the lambda body is not a plain member access.
        /// </summary>
        public static string GetLowerPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            return (propertyExpression.Body as MemberExpression)?.Member.Name.ToLower() ?? string.Empty;
        }

        /// <summary>
        /// Returns the DescriptionAttribute text of the member the lambda reads; a body that is not
        /// a member access, a member without the attribute, or any exception all give an empty
        /// string.
        /// </summary>
        public static string GetDescription<T>(Expression<Func<T>> propertyExpression)
        {
            try
            {
                var memberExpression = propertyExpression.Body as MemberExpression;
                if (memberExpression == null) { return string.Empty; }

                var member = memberExpression.Member;
                if (Attribute.IsDefined(member, typeof(DescriptionAttribute)))
                {
                    var attribute = Attribute.GetCustomAttribute(member, typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (attribute != null)
                    {
                        return attribute.Description;
                    }
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static string ProcessUrlParameters(CallModel call, string host)
        {
            // Order matters: each step rewrites the string the previous step produced, so text
            // inserted for an earlier field is searched again by every later step. Nullable fields
            // become text through ?.ToString(), so a missing value stays null.
            host = ProcessUrlParameters(GetDescription(() => call.Answered), call.Answered?.ToString(), host);
            host = ProcessUrlParameters(GetDescription(() => call.CallerIdInternal), call.CallerIdInternal, host);
            host = ProcessUrlParameters(GetDescription(() => call.Called), call.Called, host);
            host = ProcessUrlParameters(GetDescription(() => call.Caller), call.Caller, host);
            host = ProcessUrlParameters(GetDescription(() => call.CallerIdExternal), call.CallerIdExternal, host);
            host = ProcessUrlParameters(GetDescription(() => call.CallerNameExternal), call.CallerNameExternal, host);
            host = ProcessUrlParameters(GetDescription(() => call.CallerNameInternal), call.CallerNameInternal, host);
            host = ProcessUrlParameters(GetDescription(() => call.CallId), call.CallId, host);
            host = ProcessUrlParameters(GetDescription(() => call.CNumber), call.CNumber, host);
            host = ProcessUrlParameters(GetDescription(() => call.CType), call.CType, host);
            host = ProcessUrlParameters(GetDescription(() => call.DNumber), call.DNumber, host);
            host = ProcessUrlParameters(GetDescription(() => call.DTransferred), call.DTransferred?.ToString(), host);
            host = ProcessUrlParameters(GetDescription(() => call.DType), call.DType, host);
            host = ProcessUrlParameters(GetDescription(() => call.Duration), call.Duration, host);
            host = ProcessUrlParameters(GetDescription(() => call.Machine), call.Machine?.ToString(), host);
            host = ProcessUrlParameters(GetDescription(() => call.PTransferred), call.PTransferred?.ToString(), host);
            host = ProcessUrlParameters(GetDescription(() => call.Park), call.Park, host);
            host = ProcessUrlParameters(GetDescription(() => call.SNumber), call.SNumber, host);
            host = ProcessUrlParameters(GetDescription(() => call.SPresent), call.SPresent?.ToString(), host);
            host = ProcessUrlParameters(GetDescription(() => call.SType), call.SType, host);
            host = ProcessUrlParameters(GetDescription(() => call.Status), call.Status, host);
            host = ProcessUrlParameters(GetDescription(() => call.Start), call.Start?.ToString(), host);
            host = ProcessUrlParameters(GetDescription(() => call.STransferred), call.STransferred?.ToString(), host);
            host = ProcessUrlParameters(GetDescription(() => call.UniqueId), call.UniqueId, host);
            return host;
        }

        /// <summary>
        /// Only the first "&lt;param:N&gt;" token found sets the length, and every identical copy
        /// of that token is then replaced. Example: template "q=&lt;Caller:4&gt;" with value
        /// "5551234" gives "q=1234".
        /// </summary>
        private static string ProcessUrlParameters(string param, string value, string host)
        {
            var regex = new Regex("<" + param + @":\d+>");
            var match = regex.Match(host);
            // While a length token is present, plain "<param>" tokens for the same field are left
            // as they are in this call.
            if (match.Success)
            {
                int length;
                // The length is built from every digit in the matched token, and a count too large
                // for int fails to parse, leaving the token unchanged.
                if (int.TryParse(new string(match.Value.Where(char.IsDigit).ToArray()), out length))
                {
                    // A null value, or one shorter than N, leaves the "<param:N>" token in the
                    // template untouched.
                    if (value != null && value.Length >= length)
                    {
                        value = value.Substring(value.Length - length);
                        host = host.Replace(match.Value, value);
                    }
                }
            }
            else
            {
                // Every "<param>" is replaced by the full value; String.Replace with a null value
                // removes the token.
                host = host.Replace("<" + param + ">", value);
            }
            return host;
        }

        /// <summary>
        /// Reports a call as newly answered only when both snapshots are present and both have an
        /// Answered value, the new one is not zero and the two differ; e.g. old 0 and new 5 gives
        /// true, while an old value of null gives false.
        /// </summary>
        public static bool IsCallAnswered(CallModel oldCall, CallModel newCall)
        {
            if (oldCall == null || newCall == null)
                return false;

            return oldCall.Answered != null && newCall.Answered != null && newCall.Answered != 0 && oldCall.Answered != newCall.Answered;
        }

        /// <summary>
        /// Reports whether any compared field differs between snapshots. Duration and Answered are
        /// not compared, so changes to them alone never count.
        /// </summary>
        public static bool IsCallUpdated(CallModel oldCall, CallModel newCall)
        {
            // Missing snapshots count as no update.
            if (oldCall == null || newCall == null)
                return false;

            if (!Equals(oldCall.CallerIdInternal, newCall.CallerIdInternal))
                return true;

            if (!Equals(oldCall.Called, newCall.Called))
                return true;

            if (!Equals(oldCall.Caller, newCall.Caller))
                return true;

            if (!Equals(oldCall.CallerIdExternal, newCall.CallerIdExternal))
                return true;

            if (!Equals(oldCall.CallerNameExternal, newCall.CallerNameExternal))
                return true;

            if (!Equals(oldCall.CallerNameInternal, newCall.CallerNameInternal))
                return true;

            if (!Equals(oldCall.CNumber, newCall.CNumber))
                return true;

            if (!Equals(oldCall.CType, newCall.CType))
                return true;

            if (!Equals(oldCall.DNumber, newCall.DNumber))
                return true;

            if (!oldCall.DTransferred.Equals(newCall.DTransferred))
                return true;

            if (!Equals(oldCall.DType, newCall.DType))
                return true;

            if (!oldCall.Machine.Equals(newCall.Machine))
                return true;

            if (!oldCall.PTransferred.Equals(newCall.PTransferred))
                return true;

            if (!Equals(oldCall.Park, newCall.Park))
                return true;

            if (!Equals(oldCall.SNumber, newCall.SNumber))
                return true;

            if (!oldCall.SPresent.Equals(newCall.SPresent))
                return true;

            if (!oldCall.Start.Equals(newCall.Start))
                return true;

            if (!Equals(oldCall.SType, newCall.SType))
                return true;

            if (!oldCall.STransferred.Equals(newCall.STransferred))
                return true;

            // A change of Status counts only when the new status is not "answer", so a status
            // moving to "answer" with nothing else changed reports no update.
            if (!Equals(oldCall.Status, newCall.Status) && newCall.Status != "answer")
                return true;

            if (!Equals(oldCall.UniqueId, newCall.UniqueId))
                return true;

            return false;
        }

        #endregion;
    }
}
