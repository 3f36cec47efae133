/*
 * Declares one method that takes a nullable integer code and an Action value.
 */
using Common.Enums;

namespace GUI.Helpers
{
    interface IProcessResponseHelper
    {
        void ProcessResponse(int? code, Action action);
    }
}
