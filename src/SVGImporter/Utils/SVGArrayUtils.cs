namespace SVGImporter.Utils
{
    public class SVGArrayUtils
    {
        public SVGArrayUtils()
        {
        }

        /// <summary>
        /// Creates preinitialized array and value to all elements of array.
        /// </summary>
        /// <typeparam name="T">A type parameter.</typeparam>
        /// <param name="value">The value.</param>
        /// <param name="length">The length.</param>
        public static T[] CreatePreinitializedArray<T>(T value, int length)
        {
            // Length zero gives an empty array and a negative length throws. For a reference type
            // every slot holds the same instance.
            var array = new T[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = value;
            }
            return array;
        }
    }
}
