/*
 * Small game-wide helpers: platform checks, time conversions, costs and bonuses, text formats and
 * angle maths.
 */
using System;
using UnityEngine;

public static class Game
{
    /// <summary>
    /// Times are stored as whole seconds since this date.
    /// </summary>
    public static readonly DateTime mFromDate = new DateTime(1970, 1, 1);

    public static bool InAndroidRuntimeOnly()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static bool InIOSRuntimeOnly()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static int ToSeconds(DateTime time)
    {
        return (int)(time - mFromDate).TotalSeconds;
    }

    public static DateTime GetDateTime(int seconds)
    {
        return mFromDate.AddSeconds(seconds);
    }

    /// <summary>
    /// Shop rank 0 is Normal, 1 and 2 Middle, 3 and up High.
    /// </summary>
    public static ShopRankType ToShopRankType(int rank)
    {
        if (rank >= 3)
        {
            return ShopRankType.High;
        }
        else if (rank >= 1)
        {
            return ShopRankType.Middle;
        }
        return ShopRankType.Normal;
    }

    /// <summary>
    /// Ink for the next revive: 100, 200, 300... as reliveTimes counts 0, 1, 2...
    /// </summary>
    public static int CalcInkCost(int reliveTimes)
    {
        return 100 * (reliveTimes + 1);
    }

    /// <summary>
    /// Ink given for watching an interstitial ad.
    /// </summary>
    public static int InstlInkBonus()
    {
        return 10;
    }

    /// <summary>
    /// Rich text colour, color as "#rrggbb".
    /// </summary>
    public static string ColorFormat(string text, string color)
    {
        return string.Format("<color={0}>{1}</color>", color, text);
    }

    public static bool FloatEqual(float a, float b, float eps = 0.0001f)
    {
        return Math.Abs(a - b) < eps;
    }

    /// <summary>
    /// hh:mm:ss; 0 and below give 00:00:00.
    /// </summary>
    public static string ToTimeString(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }

    /// <summary>
    /// Degrees counter-clockwise from one direction to the other, in [0, 360).
    /// </summary>
    public static float CalcAngle(Vector2 from, Vector2 to)
    {
        double angle = (Math.Atan2(to.y, to.x) - Math.Atan2(from.y, from.x)) * 180.0 / Math.PI;
        if (angle < 0)
        {
            angle += 360.0;
        }
        float result = (float)angle;
        if (result >= 360f)
        {
            result = 0f;
        }
        return result;
    }
}
