/*
 * Builds bold rich-text countdown strings for the time left until the next UTC midnight (blitz)
 * and until the next Monday midnight (mini and league, which share the same date logic). Each
 * method subtracts the current UtcNow ticks from the target's ticks. It then picks a format that
 * starts at the largest non-zero unit.
 */
using UnityEngine;

public static class CountDownManager {

	public static string countDownBlitz()
	{
		// Rebuilding from raw ticks gives a DateTime with unspecified kind, so later arithmetic
		// just compares tick counts.
		var current = new System.DateTime(System.DateTime.UtcNow.Ticks);
		current = current.AddDays(1);
		// Truncates tomorrow to 00:00:00, giving the coming midnight.
		current = new System.DateTime(current.Year, current.Month, current.Day, 0, 0, 0);
		var currentTime = new System.TimeSpan(System.DateTime.UtcNow.Ticks);
		var finalTime = new System.TimeSpan(current.Ticks);
		var CountDown = finalTime - currentTime;

	    // The span is at most one day, so Days is never printed here. For 0h 4m 7s the result is
	    // "4m 07s": the leading unit is unpadded and the later ones are padded to two digits.
	    if (CountDown.Hours == 0 && CountDown.Minutes == 0)
	    {
			return string.Format("<b>{0:00}</b>s", CountDown.Seconds);
	    }
        if (CountDown.Hours == 0)
        {
			return string.Format("<b>{0:0}</b>m <b>{1:00}</b>s", CountDown.Minutes, CountDown.Seconds);
        }
		return string.Format("<b>{0:0}</b>h <b>{1:00}</b>m <b>{2:00}</b>s", CountDown.Hours, CountDown.Minutes, CountDown.Seconds);
    }

    public static string countDownMini()
    {
		var current = currentMiniEndDate();
        var currentTime = new System.TimeSpan(System.DateTime.UtcNow.Ticks);
        var finalTime = new System.TimeSpan(current.Ticks);
        var CountDown = finalTime - currentTime;
		
		// Seconds are dropped once hours are shown. For example, 2 days 3 hours 5 minutes gives
		// "2d 03h 05m".
		if(CountDown.Days == 0 && CountDown.Hours == 0 && CountDown.Minutes == 0)
        {
            return string.Format("<b>{0:00}</b>s", CountDown.Seconds);
        }
		else if(CountDown.Days == 0 && CountDown.Hours == 0)
        {
            return string.Format("<b>{0:0}</b>m <b>{1:00}</b>s", CountDown.Minutes,CountDown.Seconds);
        }
        else if(CountDown.Days == 0)
        {
            return string.Format("<b>{0:0}</b>h <b>{1:00}</b>m", CountDown.Hours, CountDown.Minutes);
        }
        else
            return string.Format("<b>{0:0}</b>d <b>{1:00}</b>h <b>{2:00}</b>m", CountDown.Days, CountDown.Hours, CountDown.Minutes);

	}

    public static string countDownLeague()
    {
		
		var current = currentLeagueEndDate();
		
        var currentTime = new System.TimeSpan(System.DateTime.UtcNow.Ticks);
        var finalTime = new System.TimeSpan(current.Ticks);
        var CountDown = finalTime - currentTime;
		
		if(CountDown.Days == 0 && CountDown.Hours == 0 && CountDown.Minutes == 0)
        {
            return string.Format("<b>{0:00}</b>s", CountDown.Seconds);
        }
		else if(CountDown.Days == 0 && CountDown.Hours == 0)
        {
            return string.Format("<b>{0:0}</b>m <b>{1:00}</b>s", CountDown.Minutes,CountDown.Seconds);
        }
        else if(CountDown.Days == 0)
        {
            return string.Format("<b>{0:0}</b>h <b>{1:00}</b>m", CountDown.Hours, CountDown.Minutes);
        }
        else
            return string.Format("<b>{0:0}</b>d <b>{1:00}</b>h <b>{2:00}</b>m", CountDown.Days, CountDown.Hours, CountDown.Minutes);

	}
	 
	
	/// <summary>
	/// Returns midnight at the start of the next Monday; on a Monday this is the following week's
	/// Monday.
	/// </summary>
	public static System.DateTime currentLeagueEndDate()
    {
		var current = new System.DateTime(System.DateTime.UtcNow.Ticks);
		System.DayOfWeek day = System.DayOfWeek.Monday;
		current = GetNextWeekday(current, day);
		current = new System.DateTime(current.Year, current.Month, current.Day, 0, 0, 0);
		return current;
    }

    public static System.DateTime currentMiniEndDate()
    {
        var current = new System.DateTime(System.DateTime.UtcNow.Ticks);
        System.DayOfWeek day = System.DayOfWeek.Monday;
        current = GetNextWeekday(current, day);
        current = new System.DateTime(current.Year, current.Month, current.Day, 0, 0, 0);
        return current;
    }

    /// <summary>
    /// The result keeps start's time of day, which callers then truncate. For example, from a
    /// Wednesday (3) to Monday (1): (1 - 3 + 7) % 7 = 5 days.
    /// </summary>
    public static System.DateTime GetNextWeekday(System.DateTime start, System.DayOfWeek day)
    {
        // The (... + 7) % 7 ensures we end up with a value in the range [0, 6]
        int daysToAdd = ((int)day - (int)start.DayOfWeek + 7) % 7;
        // When start already falls on the requested day, a full week is added, so the result is
        // always a later date.
        if (daysToAdd == 0)
        {
            return start.AddDays(7);
        }
        else
        {
            return start.AddDays(daysToAdd);
        }
    }
}
