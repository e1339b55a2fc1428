namespace UnityEngine.PostProcessing
{
    // The'GetSet' attribute is a property attribute that can be used to regroup the 'Set'
    // and 'Get' actions in custom parameter editors. The drawback of this attribute is the
    // inability to get a reference of the associated property; the only way to update it is
    // to set the `dirty` field to true and catch it manually in your custom editor.
    public sealed class GetSetAttribute : PropertyAttribute
    {
        public readonly string name;
        public bool dirty;

        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }

    // This attribute is used to set the minimum value of a float, useful if you want to save
    // non-negative values into a float variable (which doesn't have this kind of constraint)
    // and want to make sure you don't get negative values in your effect parameters.
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }

    /// <summary>
    /// Holds the name of a method, kept as a string, for use by a trackball editor.
    /// </summary>
    public sealed class TrackballAttribute : PropertyAttribute
    {
        public readonly string method;

        public TrackballAttribute(string method)
        {
            this.method = method;
        }
    }

    /// <summary>
    /// Marker attribute with no data; it only tags a field for grouping.
    /// </summary>
    public sealed class TrackballGroupAttribute : PropertyAttribute
    { 
        public TrackballGroupAttribute()
        {
        }
    }
}
