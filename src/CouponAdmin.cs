/*
 * Declares a component class with no members, so attaching it adds no behaviour.
 */
using MiveDor;
using BelmeZa;
using FullSerializer;
using UnityEngine;
using com;
using com.garrarel.conman.shop.bundle;
using Snowstorm.Serialization.Json;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Core;


public class CouponAdmin : MonoBehaviour
{
}
