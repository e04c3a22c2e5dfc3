/*
 * Food booth record; it adds no fields to the shared BoothData ones.
 */
using FullSerializer;
using System;

[Serializable]
public class FoodBoothData : BoothData
{

}
