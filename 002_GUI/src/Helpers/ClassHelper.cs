/*
 * Copies, by reflection, every public property with a public setter and every public field from
 * source to target; values are assigned as they are, so referenced objects become shared.
 */
namespace GUI.Helpers
{
    public static class ClassHelper
    {
        public static void CopyAll<T>(this T source, T target)
        {
            // Uses the static type T, so members that exist only on a derived runtime type are
            // skipped.
            var type = typeof(T);
            foreach (var sourceProperty in type.GetProperties())
            {
                var targetProperty = type.GetProperty(sourceProperty.Name);
                if (targetProperty.GetSetMethod() != null)
                    targetProperty.SetValue(target, sourceProperty.GetValue(source, null), null);
            }
            foreach (var sourceField in type.GetFields())
            {
                var targetField = type.GetField(sourceField.Name);
                targetField.SetValue(target, sourceField.GetValue(source));
            }
        }
    }
}
