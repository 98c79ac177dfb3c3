/*
 * Wraps int, short, float and byte values so each is held twice: once XORed with a per-type random
 * key and once XORed with a mask built from shifted copies of that key. Reading decodes both
 * copies and returns the value only when they agree; otherwise get returns -1 (0 for JByte). For
 * JInt, JShort and JFloat, a struct whose two fields are both zero, as with default, reads as
 * zero. Implicit conversions let these types stand in for the plain types, decoding on every read
 * and re-encoding on every assignment.
 */
using UnityEngine;
using System;

namespace UtilSys
{
    public struct JInt
    {
        /// <summary>
        /// Holds value XOR ((key &gt;&gt; n) + (key &lt;&lt; (32 - n))), with n taken from the key
        /// in SetValue.
        /// </summary>
        private int m_nOriValue; 
        /// <summary>
        /// Holds value XOR key; get returns this copy and uses the other one only as a check.
        /// </summary>
        private int m_nOriValueEx;
        public JInt(int Value)
        {
            m_nOriValue = 0;
            m_nOriValueEx = 0;

            SetValue(Value);
        }
        private static System.Random cRan = new System.Random();
        /// <summary>
        /// Drawn once when the type initializes and shared by every JInt; Next() gives
        /// 0..int.MaxValue - 1, and a new key is drawn each time the program starts, so raw fields
        /// decode only within the same run.
        /// </summary>
        private static int m_nKey = cRan.Next();
        
        public override string ToString(){ return get().ToString(); }
        /// <summary>
        /// Casting obj throws InvalidCastException when it is not a JInt.
        /// </summary>
        public override bool Equals(object obj){ return (this == (JInt) obj); }
        public override int GetHashCode(){ return get().GetHashCode(); }
        public int get()
        {
            // default(JInt) has both fields zero; without this shortcut the check would compare
            // the mask with the key, e.g. 209715200 against 50, and return -1.
            if (m_nOriValue == 0 && m_nOriValueEx == 0) 
            { 
                return 0; 
            }
            if (CheckSafeValue() == false) 
            { 
                // A mismatch reads as -1, the same as a genuinely stored -1.
                return -1; 
            }
            
            return GetOriExValue(); 
        }
        public void SetValue(int tValue)
        {
            // n runs 8..31 because the key is non-negative; + binds tighter than ^, so the value
            // is XORed with the sum. Key 50 gives n = 10 and mask 0 + (50 << 22) = 209715200.
            int nVar = m_nKey % 24 + 8;
            m_nOriValue = tValue ^ (m_nKey >> nVar) + (m_nKey << (32 - nVar));
            m_nOriValueEx = tValue ^ m_nKey;
        }
        public bool CheckSafeValue()
        {
            if (GetOriValue() != GetOriExValue()) 
            { 
                return false; 
            }
            return true;
        }
        public int GetOriValue()
        {
            int nVar = m_nKey % 24 + 8;
            return m_nOriValue ^ (m_nKey >> nVar) + (m_nKey << (32 - nVar));
        }
        public int GetOriExValue()
        {
            return m_nOriValueEx ^ m_nKey;
        }

        public static bool operator == (JInt x, JInt y){ return (x.get() == y.get()); }
        public static bool operator != (JInt x, JInt y){ return !(x == y); }

        /// <summary>
        /// Decodes, adds one and re-encodes; in the default unchecked context int.MaxValue wraps to
        /// int.MinValue.
        /// </summary>
        public static JInt operator ++ (JInt x) { return new JInt(x.get() + 1); }

        public static implicit operator JInt(int value) { return new JInt(value); }
        public static implicit operator int(JInt value) { return value.get(); }
    }


    public struct JShort
    {
    private short m_sOriValue; 
    private short m_sOriValueEx;
        public JShort(short Value)
        {
            m_sOriValue = 0;
            m_sOriValueEx = 0;

            SetValue(Value);
        }
        private static System.Random cRan = new System.Random();
        private static int m_nKey = cRan.Next();

        public override string ToString(){ return get().ToString(); }
        public override bool Equals(object obj){ return (this == (JShort)obj); }
        public override int GetHashCode(){ return get().GetHashCode(); }
        public short get()
        {
            if (m_sOriValue == 0 && m_sOriValueEx == 0) 
            { 
            	return 0; 
            }
            if (CheckSafeValue() == false) 
            { 
                return -1; 
            }

            return GetOriExValue(); 
        }
        public void SetValue(short tValue)
        {
            // n runs 4..15, and the cast keeps only the low 16 bits of the mask and of value XOR
            // key.
            int nVar = m_nKey % 12 + 4;
        	m_sOriValue = (short)(tValue ^ ((m_nKey >> nVar) + (m_nKey << (16 - nVar))));
        	m_sOriValueEx = (short)(tValue ^ m_nKey);
        }
        public bool CheckSafeValue()
        {
        	if (GetOriValue() != GetOriExValue()) 
            { 
                return false; 
            }
            return true;
        }
        public short GetOriValue()
        {
            int nVar = m_nKey % 12 + 4;
        	return (short)(m_sOriValue ^ ((m_nKey >> nVar) + (m_nKey << (16 - nVar))));
        }
        public short GetOriExValue()
        {
		    // The stored short widens with its sign bits, but truncating back to short keeps only
		    // the low 16 bits, which are the original value.
		    return (short)(m_sOriValueEx ^ m_nKey);
        }

        public static bool operator == (JShort x, JShort y){ return (x.get() == y.get()); }
        public static bool operator != (JShort x, JShort y){ return !(x == y); }
        
        public static implicit operator JShort(short value){return new JShort(value);}
        public static implicit operator short(JShort value){return value.get();}
    }

    public struct JFloat
    {
    private int m_nOriValue; 
    private int m_nOriValueEx;
        public JFloat(float Value)
        {
            m_nOriValue = 0;
            m_nOriValueEx = 0;

            SetValue(Value);
        }
        private static System.Random cRan = new System.Random();
        private static int m_nKey = cRan.Next();

        public override string ToString(){ return get().ToString(); }
        public string ToString (string format) { return get().ToString(format); }
        public override bool Equals(object obj){ return (this == (JFloat)obj); }
        public override int GetHashCode(){ return get().GetHashCode(); }
        public float get()
        {
            if (m_nOriValue == 0 && m_nOriValueEx == 0) 
            { 
                return 0.0f; 
            }
            if (CheckSafeValue() == false) 
            { 
                return -1.0f; 
            }

            return GetOriExValue(); 
        }
        public void SetValue(float tValue)
        {
            // The float's bits are reinterpreted as an int, e.g. 1.0f as 0x3F800000, and masked
            // the same way as in JInt.
            byte[] bytes = BitConverter.GetBytes(tValue);
            int nValue = BitConverter.ToInt32(bytes, 0);

            int nVar = m_nKey % 24 + 8;
            m_nOriValue = nValue ^ ((m_nKey >> nVar) + (m_nKey << (32 - nVar)));
            m_nOriValueEx = nValue ^ (m_nKey);
        }
        public bool CheckSafeValue()
        {
            if (GetOriValue() != GetOriExValue()) 
            { 
                return false; 
            }
            return true;
        }
        public float GetOriValue()
        {
            int nVar = m_nKey % 24 + 8;
            int nValue = m_nOriValue ^ ((m_nKey >> nVar) + (m_nKey << (32 - nVar)));

            byte[] bytes = BitConverter.GetBytes(nValue);
            // Both decoders turn the bits back into a float, so CheckSafeValue compares floats.
            return BitConverter.ToSingle(bytes, 0);
        }
        public float GetOriExValue()
        {
            int nValue = m_nOriValueEx ^ (m_nKey);
            byte[] bytes = BitConverter.GetBytes(nValue);

            return BitConverter.ToSingle(bytes, 0);
        }

        public static bool operator == (JFloat x, JFloat y){ return (x.get() == y.get()); }
        public static bool operator != (JFloat x, JFloat y){ return !(x == y); }

        public static implicit operator JFloat(float value){return new JFloat(value);}
        public static implicit operator float(JFloat value){return value.get();}

    }

    public struct JByte
    {
    private byte m_byOriValue; 
    private byte m_byOriValueEx;
        public JByte(byte Value)
        {
            m_byOriValue = 0;
            m_byOriValueEx = 0;

            SetValue(Value);
        }
        private static System.Random cRan = new System.Random();
        private static int m_nKey = cRan.Next();
        public override string ToString(){ return get().ToString(); }
        public override bool Equals(object obj){ return (this == (JByte)obj); }
        public override int GetHashCode(){ return get().GetHashCode(); }
        public byte get()
        {
            // Unlike the other types there is no both-zero shortcut, and a mismatch reads as 0
            // rather than -1.
            if (CheckSafeValue() == false) 
            { 
                return 0; 
            }

            return GetOriExValue(); 
        }
        public void SetValue(byte tValue)
        {
            // n runs 2..7; only the low 8 bits of the mask and of value XOR key survive the cast.
            int nVar = m_nKey % 6 + 2;
            m_byOriValue = (byte)(tValue ^ ((m_nKey >> nVar) + (m_nKey << (8 - nVar))));
    		m_byOriValueEx = (byte)(tValue ^ m_nKey);
        }
        public bool CheckSafeValue()
        {
        	if (GetOriValue() != GetOriExValue()) 
            { 
                return false; 
            }
            return true;
        }
        public byte GetOriValue()
        {
            int nVar = m_nKey % 6 + 2;
        	return (byte)(m_byOriValue ^ ((m_nKey >> nVar) + (m_nKey << (8 - nVar))));
        }
        public byte GetOriExValue()
        {
		    return (byte)(m_byOriValueEx ^ m_nKey);
        }

        public static bool operator == (JByte x, JByte y){ return (x.get() == y.get()); }
        public static bool operator != (JByte x, JByte y){ return !(x == y); }

        /// <summary>
        /// 255 + 1 is computed as int 256, and the byte cast wraps it to 0.
        /// </summary>
        public static JByte operator ++ (JByte x) { return new JByte((byte)(x.get() + 1)); }
        
        public static implicit operator JByte(byte value) {return new JByte(value);}
        public static implicit operator byte(JByte value) {return value.get();}
    }
}
