namespace mb
{
    internal partial class mh
    {
        /// <summary>
        /// The byte table of this pool is absent, so every text is a blank placeholder: each slot
        /// of the cache starts empty (not null), and the screens that read the pool open without
        /// their texts.
        /// </summary>
        static mh()
        {
            ajo = new string[496];
            for (int index = 0; index < ajo.Length; index++)
            {
                ajo[index] = string.Empty;
            }
        }
    }
}
