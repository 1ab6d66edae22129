// Stand-in for Steamworks.NET's handle, id and result types: plain value types.
using System;

namespace Steamworks
{
    /// <summary>
    /// Steam handle and id types are plain structs that compare by their single field, and the
    /// callback result structs carry only some of their fields. EResult holds only a few of Steam's
    /// codes, under Steam's numbers.
    /// </summary>
    public enum EResult
    {
        k_EResultNone = 0,
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultNoConnection = 3,
        k_EResultInvalidParam = 8,
        k_EResultServiceUnavailable = 20,
    }

    public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);

        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }

        public bool Equals(SteamAPICall_t other)
        {
            return m_SteamAPICall == other.m_SteamAPICall;
        }

        public override bool Equals(object obj)
        {
            return obj is SteamAPICall_t other && Equals(other);
        }

        public override int GetHashCode()
        {
            return m_SteamAPICall.GetHashCode();
        }

        public static bool operator ==(SteamAPICall_t a, SteamAPICall_t b)
        {
            return a.m_SteamAPICall == b.m_SteamAPICall;
        }

        public static bool operator !=(SteamAPICall_t a, SteamAPICall_t b)
        {
            return a.m_SteamAPICall != b.m_SteamAPICall;
        }

        public override string ToString()
        {
            return m_SteamAPICall.ToString();
        }
    }

    /// <summary>
    /// Only the raw id is kept here, while Steamworks.NET's CSteamID also has casts to and from
    /// ulong and accessors such as IsValid.
    /// </summary>
    public struct CSteamID : IEquatable<CSteamID>
    {
        public static readonly CSteamID Nil = new CSteamID(0);

        public ulong m_SteamID;

        public CSteamID(ulong value)
        {
            m_SteamID = value;
        }

        public bool Equals(CSteamID other)
        {
            return m_SteamID == other.m_SteamID;
        }

        public override bool Equals(object obj)
        {
            return obj is CSteamID other && Equals(other);
        }

        public override int GetHashCode()
        {
            return m_SteamID.GetHashCode();
        }

        public static bool operator ==(CSteamID a, CSteamID b)
        {
            return a.m_SteamID == b.m_SteamID;
        }

        public static bool operator !=(CSteamID a, CSteamID b)
        {
            return a.m_SteamID != b.m_SteamID;
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    /// <summary>
    /// Unlike Steamworks.NET's AppId_t, this one has no Invalid value, no == or != operators and no
    /// casts to or from uint, so compare with Equals.
    /// </summary>
    public struct AppId_t : IEquatable<AppId_t>
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public bool Equals(AppId_t other)
        {
            return m_AppId == other.m_AppId;
        }

        public override bool Equals(object obj)
        {
            return obj is AppId_t other && Equals(other);
        }

        public override int GetHashCode()
        {
            return m_AppId.GetHashCode();
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    /// <summary>
    /// Unlike Steamworks.NET's SteamItemDef_t, this one has no == or != operator, so compare with
    /// Equals.
    /// </summary>
    public struct SteamItemDef_t : IEquatable<SteamItemDef_t>
    {
        public int m_SteamItemDef;

        public SteamItemDef_t(int value)
        {
            m_SteamItemDef = value;
        }

        public static explicit operator SteamItemDef_t(int value)
        {
            return new SteamItemDef_t(value);
        }

        public static explicit operator int(SteamItemDef_t def)
        {
            return def.m_SteamItemDef;
        }

        public bool Equals(SteamItemDef_t other)
        {
            return m_SteamItemDef == other.m_SteamItemDef;
        }

        public override bool Equals(object obj)
        {
            return obj is SteamItemDef_t other && Equals(other);
        }

        public override int GetHashCode()
        {
            return m_SteamItemDef;
        }

        public override string ToString()
        {
            return m_SteamItemDef.ToString();
        }
    }

    public struct SteamInventoryResult_t : IEquatable<SteamInventoryResult_t>
    {
        public static readonly SteamInventoryResult_t Invalid = new SteamInventoryResult_t(-1);

        public int m_SteamInventoryResult;

        public SteamInventoryResult_t(int value)
        {
            m_SteamInventoryResult = value;
        }

        public bool Equals(SteamInventoryResult_t other)
        {
            return m_SteamInventoryResult == other.m_SteamInventoryResult;
        }

        public override bool Equals(object obj)
        {
            return obj is SteamInventoryResult_t other && Equals(other);
        }

        public override int GetHashCode()
        {
            return m_SteamInventoryResult;
        }

        public static bool operator ==(SteamInventoryResult_t a, SteamInventoryResult_t b)
        {
            return a.m_SteamInventoryResult == b.m_SteamInventoryResult;
        }

        public static bool operator !=(SteamInventoryResult_t a, SteamInventoryResult_t b)
        {
            return a.m_SteamInventoryResult != b.m_SteamInventoryResult;
        }

        public override string ToString()
        {
            return m_SteamInventoryResult.ToString();
        }
    }

    /// <summary>
    /// This struct is empty here, whereas in Steamworks.NET it carries the item id, definition,
    /// quantity and flags.
    /// </summary>
    public struct SteamItemDetails_t
    {
    }

    public struct SteamInventoryResultReady_t
    {
        public SteamInventoryResult_t m_handle;
        public EResult m_result;
    }

    public struct SteamInventoryRequestPricesResult_t
    {
        public EResult m_result;
        public string m_rgchCurrency;
    }

    /// <summary>
    /// Steamworks.NET also reports the order and transaction ids, but only the result is kept here.
    /// </summary>
    public struct SteamInventoryStartPurchaseResult_t
    {
        public EResult m_result;
    }

    /// <summary>
    /// Steamworks.NET also names the published file and the app, but only the result is kept here.
    /// </summary>
    public struct AddAppDependencyResult_t
    {
        public EResult m_eResult;
    }
}
