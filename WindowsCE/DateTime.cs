using System;

namespace WindowsCE
{
  public class DateTime
  {
    // Gets the current local date and time.
    public static System.DateTime Now
    {
      get
      {
        // Fully qualified, since this class's own name hides System.DateTime here.
        return System.DateTime.Now;
      }
    }

    private static byte[] datetime = new byte[7];
  }
}
