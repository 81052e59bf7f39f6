using UnityEngine;

public static class MathUtil
{
    /// <summary>
    /// Shuffles the array in place (Fisher-Yates) and returns it.
    /// </summary>
    public static T[] RandomSort<T>(T[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = array[i];
            array[i] = array[j];
            array[j] = temp;
        }

        return array;
    }
}
