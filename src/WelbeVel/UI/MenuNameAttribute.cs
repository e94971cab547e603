using System;

namespace WelbeVel.UI
{
    /// <summary>
    /// Marks a string field that holds the name of a menu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MenuNameAttribute : Attribute
    {
    }
}
