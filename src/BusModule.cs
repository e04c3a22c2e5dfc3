using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Runs the buses heading to the convention: AddBus sends one, and when its time is up its
/// passengers are spawned by the crowd (fans of the bus theme for a fan bus).
/// </summary>
public class BusModule : MonoSingleton<BusModule>
{
    public float m_TravelTime = 5f;
    public int m_PassengerCount = 5;

    private readonly List<BusData> mBusList = new List<BusData>();

    public BusData AddBus(EBusType aType)
    {
        BusData bus = aType == EBusType.FanGeneric ? new FanBusData() : new BusData();
        bus.Type = aType;
        bus.TimeLeft = m_TravelTime;
        bus.PassengerCount = m_PassengerCount;
        mBusList.Add(bus);
        return bus;
    }

    private void Update()
    {
        for (int i = mBusList.Count - 1; i >= 0; i--)
        {
            BusData bus = mBusList[i];
            bus.TimeLeft -= Time.deltaTime;
            if (bus.TimeLeft > 0f)
            {
                continue;
            }
            mBusList.RemoveAt(i);
            Arrive(bus);
        }
    }

    private static void Arrive(BusData aBus)
    {
        if (CrowdComponent.Instance == null)
        {
            return;
        }
        FanBusData fanBus = aBus as FanBusData;
        for (int i = 0; i < aBus.PassengerCount; i++)
        {
            if (fanBus != null)
            {
                CrowdComponent.Instance.SpawnFan((EBoothTheme)fanBus.Theme);
            }
            else
            {
                CrowdComponent.Instance.SpawnAttendant();
            }
        }
    }
}
