/*
 * Holds the settings passed to Advertisement.Show: pausing and the result callback.
 */
using System;

namespace UnityEngine.Advertisements
{
  public class ShowOptions
  {
    public bool pause { get; set; }

    public Action<ShowResult> resultCallback { get; set; }

    public ShowOptions()
    {
    }
  }
}
