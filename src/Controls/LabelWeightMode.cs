namespace SOLLATRA.LibCore.Toolkit.Controls
{
    public enum LabelWeightMode
    {
        Auto,   // usa o configurado na label
        Normal, // força Normal
        Bold    // força Bold
    }
}
