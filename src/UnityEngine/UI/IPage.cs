/*
 * Interface for a page view that shows the page at an integer index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public interface IPage
    {
        void ShowPage(int index);
    }
}
