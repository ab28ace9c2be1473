/*
 * Holds a single shared building price, a compile-time constant of 50.
 */
using UnityEngine;
public static class BuildingsPrice
{
    public const int Price = 50;
}
