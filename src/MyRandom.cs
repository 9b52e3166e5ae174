/*
 * Produces integers from a fresh System.Random on every call, seeded by four cryptographic random
 * bytes plus a Unity random offset.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class MyRandom
{
    public static int Range(int min, int max)
    {
        System.Random random = new System.Random(GetRandomSeed());
        // min is inclusive and max is exclusive.
        return random.Next(min, max);
    }

    private  static int GetRandomSeed()
    {
        byte[] bytes = new byte[4];
        using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
        {
            rng.GetBytes(bytes);
        }
        int seed = BitConverter.ToInt32(bytes, 0);
        

        // Adds an offset from -100000 up to 99999; int addition wraps in an unchecked context.
        seed += UnityEngine.Random.Range(-100000, 100000);

        return seed;
    }

    public static bool IsToWinByPercent(int percent)
    {
        // Draws 1 to 100, so percent 30 wins on 30 of 100 values; 0 or less never wins, and 100 or
        // more always wins.
        if (Range(1, 101) <= percent)
        {
            return true;
        }
        return false;
    }
}
