// Stand-in for the UnbiasedTime plug-in (a clock the player cannot move by changing the device
// time; global namespace). This is a stand-in: Now() is DateTime.Now plus offset, and only a test
// sets offset, to move the game's clock forward.
using System;

public class UnbiasedTime
{
    private static UnbiasedTime instance;

    public static UnbiasedTime Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UnbiasedTime();
            }
            return instance;
        }
    }

    // FOR TESTS ONLY (nothing in the game sets it): added to DateTime.Now by Now().
    public TimeSpan offset = TimeSpan.Zero;

    public DateTime Now()
    {
        return DateTime.Now + offset;
    }
}
