// Stand-in for I2.Loc (localization): no translation table ships, so a term reads as itself.
using System;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string term) { return term; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TermsPopupAttribute : Attribute
    {
        public TermsPopupAttribute() { }
    }
}
