namespace Trace1300.Driver.Utils
{
    /// <summary>
    /// Each value is a one-byte tag that names a setting only together with the module it is sent
    /// to, so many members share a value. FID_SerialNumber, ECD_SerialNumber, NPD_SerialNumber and
    /// the other serial-number members are all 0x03, and so is Main_StatusBytes. Comparing two
    /// members therefore cannot tell modules apart. Enum.GetName and ToString may return any of the
    /// names that share a value. One switch cannot list two equal-valued members as separate cases,
    /// and a dictionary keyed by ParamID merges them. Because the underlying type is byte, every
    /// value must stay within 0x00 to 0xFF or the enum does not compile. A cast from any byte still
    /// yields a ParamID, even when no member has that value.
    /// </summary>
    public enum ParamID : byte
    {
        // FID
        /// <summary>
        /// Serial Number
        /// </summary>
        FID_SerialNumber = 0x03,

        /// <summary>
        /// FID Firmware Version
        /// </summary>
        FID_FirmwareVersion = 0x05,

        /// <summary>
        /// Status
        /// </summary>
        FID_Status = 0x06,

        /// <summary>
        /// Temperature Set Point
        /// </summary>
        FID_TemperatureSet = 0x11,

        /// <summary>
        /// The temperature setpoint is at 0x11 and its related tags sit at fixed offsets from it.
        /// These are limit +1, on/off +2, rate +3, rate limit +4, actual +6, offset +7 and offset
        /// limit +8. ECD, NPD, TCD, PDD and GDI use the same codes, and FPD uses them for its base
        /// heater, so one code means the same kind of value on each of them.
        /// </summary>
        FID_TEMP_LIM = 0x12,          //length = 1

        /// <summary>
        /// On/Off
        /// </summary>
        FID_TemperatureOn = 0x13,     //length = 1

        /// <summary>
        /// Closed Loop 10 To 240 &lt;---&gt; Temperature Set Point
        /// </summary>
        FID_TEMP_RATE = 0x14,         //length = 1

        FID_TEMP_RATE_LIM = 0x15,     //length = 2

        /// <summary>
        /// Temperature Actual
        /// </summary>
        FID_TemperatureAct = 0x17,

        /// <summary>
        /// Temperature offset
        /// </summary>
        FID_ACT_TEMP_OFS = 0x18,

        FID_ACT_TEMP_OFS_LIM = 0x19,  //length = 2
        /// <summary>
        /// Each ready and mask value is followed by its limit one code higher (0x20/0x21,
        /// 0x22/0x23, 0x24/0x25). In this block each limit is twice the width of its value.
        /// </summary>
        FID_RDY_THRSH = 0x20,         //length = 1
        FID_RDY_THRSH_LIM = 0x21,     //length = 2
        FID_RDY_DELAY = 0x22,         //length = 2
        FID_RDY_DELAY_LIM = 0x23,     //length = 4
        FID_MSK_THRSH = 0x24,         //length = 2
        FID_MSK_THRSH_LIM = 0x25,     //length = 4

        /// <summary>
        /// Manifold temperature
        /// </summary>
        FID_ManifoldTemperatureAct = 0x2A,
        FID_ACT_MANIFOLD_OFS = 0x2B,  //length = 2
        FID_ACT_MANIFOLD_OFS_LIM = 0x2C,//length = 4

        /// <summary>
        /// 0xE0 lies far outside the numbering of its neighbours. ECD, NPD, FPD, PDD and GDI use
        /// the same 0xE0 for heater percentage, and FPD adds 0xE1 for its cell heater. The position
        /// in the list has no effect, because every value is explicit.
        /// </summary>
        FID_HEATER_PERC = 0xE0,       //length = 2  (perc)

        /// <summary>
        /// FID gas channels repeat one layout at a stride of 0x20: Gas1 at 0x31, Gas2 at 0x51 and
        /// Gas3 at 0x71. Within a channel the offsets are: setpoint +0, setpoint limit +1, on/off
        /// +2, rate +3, rate limit +4, actual +6. They continue with ready threshold +0x0D, its
        /// limit +0x0E, ready delay +0x0F, its limit +0x10, flow offset +0x18 and its limit +0x19.
        /// For example, FID_Gas3_FL_RDY_DELAY is 0x40 + 2 × 0x20 = 0x80.
        /// </summary>
        FID_Gas1_FlowSet = 0x31,      // length = 2
        FID_Gas1_FL_SETP_LIM = 0x32,  // length = 4
        FID_Gas1_FlowOn = 0x33,       // length = 1
        FID_Gas1_FL_RATE = 0x34,      //length = 1
        FID_Gas1_FL_RATE_LIM = 0x35,  //length = 2
        FID_Gas1_FlowAct = 0x37,
        FID_Gas1_FL_RDY_THRSH = 0x3E, //length = 1
        FID_Gas1_FL_RDY_THRSH_LIM = 0x3F,
        FID_Gas1_FL_RDY_DELAY = 0x40, //length = 2
        FID_Gas1_FL_RDY_DELAY_LIM = 0x41,//length = 4
        FID_Gas1_ACT_FLOW_OFS = 0x49, //length = 2
        FID_Gas1_ACT_FLOW_OFS_LIM = 0x4A,//length = 4                
        FID_Gas2_FlowSet = 0x51,      // length = 2
        FID_Gas2_FL_SETP_LIM = 0x52,  // length = 4
        FID_Gas2_FlowOn = 0x53,       // length = 1
        FID_Gas2_FL_RATE = 0x54,      //length = 1
        FID_Gas2_FL_RATE_LIM = 0x55,  //length = 2
        FID_Gas2_FlowAct = 0x57,
        FID_Gas2_FL_RDY_THRSH = 0x5E, //length = 1
        FID_Gas2_FL_RDY_THRSH_LIM = 0x5F,
        FID_Gas2_FL_RDY_DELAY = 0x60, //length = 2
        FID_Gas2_FL_RDY_DELAY_LIM = 0x61,//length = 4                
        FID_Gas2_ACT_FLOW_OFS = 0x69, //length = 2
        FID_Gas2_ACT_FLOW_OFS_LIM = 0x6A,//length = 4                
        FID_Gas3_FlowSet = 0x71,      // length = 2
        FID_Gas3_FL_SETP_LIM = 0x72,  // length = 4
        FID_Gas3_FlowOn = 0x73,       // length = 1

        FID_Gas3_FL_RATE = 0x74,      //length = 1
        FID_Gas3_FL_RATE_LIM = 0x75,  //length = 2
        FID_Gas3_FlowAct = 0x77,
        FID_Gas3_FL_RDY_THRSH = 0x7E, //length = 1
        FID_Gas3_FL_RDY_THRSH_LIM = 0x7F,
        FID_Gas3_FL_RDY_DELAY = 0x80, //length = 2
        FID_Gas3_FL_RDY_DELAY_LIM = 0x81,//length = 4                
        FID_Gas3_ACT_FLOW_OFS = 0x89, //length = 2
        FID_Gas3_ACT_FLOW_OFS_LIM = 0x8A,//length = 4                
        /// <summary>
        /// On the FID only Gas3 has a gas-type tag, at 0x8F with its limit at 0x90. On ECD and TCD
        /// the gas type belongs to Gas1, at 0x4B and 0x4F, so gas type has no fixed offset from a
        /// channel start.
        /// </summary>
        FID_Gas3_GasType = 0x8F,      //length = 1
        FID_Gas3_GAS_TYPE_LIM = 0x90, //length = 2

        FID_IGNITION_PROC_LIM = 0x92,//length = 2
        FID_ACQ_FREQUENCY_LIM = 0x94, //length = 2
        FID_SignalLevel = 0x9B,       //length = 4
        FID_IGNITION_THRESH_LIM = 0x9D,//length = 4
        FID_SIGNAL_OFFSET_LIM = 0xA3, //length = 4

        /// <summary>
        /// FID_FlameOn is 2 bytes. FPD uses the same 0xA4 with bit 0 starting ignition and bit 1
        /// killing the flame, and PDD uses 0xA4 for a 1-byte pulse generator status.
        /// </summary>
        FID_FlameOn = 0xA4,           // length = 2

        //--------ECD - 00.79-----------

        //-------- Tags for ECD ------------

        // ECD ID
        // 0x00 -> Byte0 of UID
        // 0x01 -> Byte1 of UID
        // 0x02 -> Byte2 of UID
        // 0x03 -> Serial Number MSB

        ECD_SerialNumber = 0x03,

        /// <summary>
        /// ECD Firmware Version
        /// </summary>
        ECD_FirmwareVersion = 0x05,

        // 0x09 -> Hardware Version
        // 0x0A -> Hardware Status
        // 0x0B -> Instrument Status
        ECD_TemperatureSet = 0x11,

        /// <summary>
        /// ECD repeats the FID temperature, ready, mask, manifold and Gas1 codes exactly, so
        /// ECD_TemperatureSet equals FID_TemperatureSet. Only from 0x4B on are the codes
        /// ECD-specific.
        /// </summary>
        ECD_TEMP_LIM = 0x12,          //length = 1

        /// <summary>
        /// On/Off
        /// </summary>
        ECD_TemperatureOn = 0x13,     //length = 1

        /// <summary>
        /// Closed Loop 10 To 240 &lt;---&gt; Temperature Set Point
        /// </summary>
        ECD_TEMP_RATE = 0x14,         //length = 1

        ECD_TEMP_RATE_LIM = 0x15,     //length = 2

        /// <summary>
        /// Temperature Actual
        /// </summary>
        ECD_TemperatureAct = 0x17,

        /// <summary>
        /// Temperature offset
        /// </summary>
        ECD_ACT_TEMP_OFS = 0x18,

        ECD_ACT_TEMP_OFS_LIM = 0x19,  //length = 2
        ECD_RDY_THRSH = 0x20,         //length = 1
        ECD_RDY_THRSH_LIM = 0x21,     //length = 2
        ECD_RDY_DELAY = 0x22,         //length = 2
        ECD_RDY_DELAY_LIM = 0x23,     //length = 4
        ECD_MSK_THRSH = 0x24,         //length = 2
        ECD_MSK_THRSH_LIM = 0x25,     //length = 4

        /// <summary>
        /// Manifold temperature
        /// </summary>
        ECD_ManifoldTemperatureAct = 0x2A,
        ECD_ACT_MANIFOLD_OFS = 0x2B,  //length = 2
        ECD_ACT_MANIFOLD_OFS_LIM = 0x2C,//length = 4

        ECD_HEATER_PERC = 0xE0,       //length = 2  (perc)

        ECD_Gas1_FlowSet = 0x31,      //length = 2
        ECD_Gas1_FL_SETP_LIM = 0x32,  //length = 4
        ECD_Gas1_FlowOn = 0x33,       //length = 1
        ECD_Gas1_FL_RATE = 0x34,      //length = 1
        ECD_Gas1_FL_RATE_LIM = 0x35,  //length = 2
        ECD_Gas1_FlowAct = 0x37,
        ECD_Gas1_FL_RDY_THRSH = 0x3E, //length = 1
        ECD_Gas1_FL_RDY_THRSH_LIM = 0x3F,
        ECD_Gas1_FL_RDY_DELAY = 0x40, //length = 2
        ECD_Gas1_FL_RDY_DELAY_LIM = 0x41,//length = 4
        ECD_Gas1_ACT_FLOW_OFS = 0x49, //length = 2
        ECD_Gas1_ACT_FLOW_OFS_LIM = 0x4A,//length = 4

        /// <summary>
        /// GAS  TYPE
        /// </summary>
        ECD_Gas1_GasType = 0x4B,      //length = 1
        ECD_Gas1_GAS_TYPE_LIM = 0x4C, //length = 2

        /// <summary>
        /// ECD has no Gas2 channel. The 0x51 to 0x6F codes that carry Gas2 flow tags on FID and NPD
        /// carry reference-current, signal and pulse tags here. For example, 0x52 is
        /// ECD_REF_CURR_LIM on the ECD but FID_Gas2_FL_SETP_LIM on the FID.
        /// </summary>
        ECD_REF_CURR_LIM = 0x52,      //length 4

        ECD_SignalLevel = 0x5B,       //length = 4
        ECD_NEG_PULSE_WIDTH_LIM = 0x5D,//length = 5
        ECD_POS_PULSE_WIDTH_LIM = 0x5F,//length = 5
        ECD_NEG_PULSE_AMPLITUDE_LIM = 0x6A,//length = 5
        ECD_POS_PULSE_AMPLITUDE_LIM = 0x6C,//length = 5

        //--------NPD - 00.79-----------
        //-------- Tags for NPD ------------

        /// <summary>
        /// NPD Serial Number
        /// </summary>
        NPD_SerialNumber = 0x03,

        /// <summary>
        /// NPD Firmware Version
        /// </summary>
        NPD_FirmwareVersion = 0x05,

        // 0x09 -> Hardware Version
        // 0x0A -> Hardware Status
        // 0x0B -> Instrument Status
        NPD_TemperatureSet = 0x11,

        /// <summary>
        /// NPD uses the FID temperature, manifold and three-channel gas codes one for one. From
        /// 0x92 on it differs: 0x92 and 0x9D are bead limits there, not ignition limits.
        /// </summary>
        NPD_TEMP_LIM = 0x12,          //length = 1

        /// <summary>
        /// On/Off
        /// </summary>
        NPD_TemperatureOn = 0x13,     //length = 1

        /// <summary>
        /// Closed Loop 10 To 240 &lt;---&gt; Temperature Set Point
        /// </summary>
        NPD_TEMP_RATE = 0x14,         //length = 1

        NPD_TEMP_RATE_LIM = 0x15,     //length = 2

        /// <summary>
        /// Temperature Actual
        /// </summary>
        NPD_TemperatureAct = 0x17,

        /// <summary>
        /// Temperature offset
        /// </summary>
        NPD_ACT_TEMP_OFS = 0x18,

        NPD_ACT_TEMP_OFS_LIM = 0x19,  //length = 2
        NPD_RDY_THRSH = 0x20,         //length = 1
        NPD_RDY_THRSH_LIM = 0x21,     //length = 2
        NPD_RDY_DELAY = 0x22,         //length = 2
        NPD_RDY_DELAY_LIM = 0x23,     //length = 4
        NPD_MSK_THRSH = 0x24,         //length = 2
        NPD_MSK_THRSH_LIM = 0x25,     //length = 4

        /// <summary>
        /// Manifold temperature
        /// </summary>
        NPD_ManifoldTemperatureAct = 0x2A,
        NPD_ACT_MANIFOLD_OFS = 0x2B,  //length = 2
        NPD_ACT_MANIFOLD_OFS_LIM = 0x2C,//length = 4

        NPD_HEATER_PERC = 0xE0,       //length = 2  (perc)

        NPD_Gas1_FlowSet = 0x31,      // length = 2
        NPD_Gas1_FL_SETP_LIM = 0x32,  // length = 4
        NPD_Gas1_FlowOn = 0x33,       // length = 1
        NPD_Gas1_FL_RATE = 0x34,      //length = 1
        NPD_Gas1_FL_RATE_LIM = 0x35,  //length = 2
        NPD_Gas1_FlowAct = 0x37,
        NPD_Gas1_FL_RDY_THRSH = 0x3E, //length = 1
        NPD_Gas1_FL_RDY_THRSH_LIM = 0x3F,
        NPD_Gas1_FL_RDY_DELAY = 0x40, //length = 2
        NPD_Gas1_FL_RDY_DELAY_LIM = 0x41,//length = 4
        NPD_Gas1_ACT_FLOW_OFS = 0x49, //length = 2
        NPD_Gas1_ACT_FLOW_OFS_LIM = 0x4A,//length = 4                

        NPD_Gas2_FlowSet = 0x51,      // length = 2
        NPD_Gas2_FL_SETP_LIM = 0x52,  // length = 4
        NPD_Gas2_FlowOn = 0x53,       // length = 1
        NPD_Gas2_FL_RATE = 0x54,      //length = 1
        NPD_Gas2_FL_RATE_LIM = 0x55,  //length = 2
        NPD_Gas2_FlowAct = 0x57,
        NPD_Gas2_FL_RDY_THRSH = 0x5E, //length = 1
        NPD_Gas2_FL_RDY_THRSH_LIM = 0x5F,
        NPD_Gas2_FL_RDY_DELAY = 0x60, //length = 2
        NPD_Gas2_FL_RDY_DELAY_LIM = 0x61,//length = 4                
        NPD_Gas2_ACT_FLOW_OFS = 0x69, //length = 2
        NPD_Gas2_ACT_FLOW_OFS_LIM = 0x6A,//length = 4                

        NPD_Gas3_FlowSet = 0x71,      // length = 2
        NPD_Gas3_FL_SETP_LIM = 0x72,  // length = 4
        NPD_Gas3_FlowOn = 0x73,       // length = 1
        NPD_Gas3_FL_RATE = 0x74,      //length = 1
        NPD_Gas3_FL_RATE_LIM = 0x75,  //length = 2
        NPD_Gas3_FlowAct = 0x77,
        NPD_Gas3_FL_RDY_THRSH = 0x7E, //length = 1
        NPD_Gas3_FL_RDY_THRSH_LIM = 0x7F,
        NPD_Gas3_FL_RDY_DELAY = 0x80, //length = 2
        NPD_Gas3_FL_RDY_DELAY_LIM = 0x81,//length = 4                
        NPD_Gas3_ACT_FLOW_OFS = 0x89, //length = 2
        NPD_Gas3_ACT_FLOW_OFS_LIM = 0x8A,//length = 4                
        NPD_Gas3_GasType = 0x8F,      //length = 1
        NPD_Gas3_GAS_TYPE_LIM = 0x90, //length = 2

        NPD_BEAD_CURR_SETP_LIM = 0x92,//length = 4

        NPD_SignalLevel = 0x9B,       //length = 4

        NPD_BEAD_POL_TENS_SETP_LIM = 0x9D,//length = 4
        NPD_Bead_Status = 0xB1,       //length = 2  (relative)

        //--------------TCD - 00.79 ----------
        /****** Tags for TCD *********/

        // TCD ID
        // 01		
        // 02		
        // 03 -> Serial Number LSB
        // 04		
        // 05 -> Firmware Version
        // 09 -> Hardware config
        // 0A -> Hardware status
        TCD_SerialNumber = 0x03,

        /// <summary>
        /// TCD Firmware Version
        /// </summary>
        TCD_FirmwareVersion = 0x05,

        // 07		
        // 08		
        // 0B -> Receptor, Column filament current
        TCD_TemperatureSet = 0x11,

        TCD_TEMP_LIM = 0x12,

        /// <summary>
        /// On/Off
        /// </summary>
        TCD_TemperatureOn = 0x13,     //length=1      				

        /// <summary>
        /// Closed Loop 10 To 240
        /// </summary>
        TCD_TEMP_RATE = 0x14,
        TCD_TEMP_RATE_LIM = 0x15,     //length= 2

        TCD_TemperatureAct = 0x17,

        /// <summary>
        /// Temperature offset
        /// </summary>
        TCD_ACT_TEMP_OFS = 0x18,
        TCD_ACT_TEMP_OFS_LIM = 0x19,  //length= 2

        TCD_RDY_THRSH = 0x20,         //length = 1
        TCD_RDY_THRSH_LIM = 0x21,     //length = 2
        TCD_RDY_DELAY = 0x22,         //length = 2
        TCD_RDY_DELAY_LIM = 0x23,     //length = 4
        TCD_MSK_THRSH = 0x24,         //length = 2
        TCD_MSK_THRSH_LIM = 0x25,     //length = 4

        /// <summary>
        /// Manifold temperature
        /// </summary>
        TCD_ManifoldTemperatureAct = 0x2A,
        TCD_ACT_MANIFOLD_OFS = 0x2B,
        TCD_ACT_MANIFOLD_OFS_LIM = 0x2C,//length = 4

        /// <summary>
        /// Heater voltage
        /// </summary>
        TCD_FILAMENT_SETP = 0x2E,     //0-15
        /// <summary>
        /// The filament limit follows its setpoint at 0x2F, one above, as every limit tag here
        /// follows its value.
        /// </summary>
        TCD_FILAMENT_SETP_LIM = 0x2F, //length = 2

        TCD_Gas1_FlowSet = 0x31,      //length = 2
        TCD_Gas1_FL_SETP_LIM = 0x32,  // length = 4
        TCD_Gas1_FlowOn = 0x33,       // length = 1
        TCD_Gas1_FL_RATE = 0x34,      //length = 1
        TCD_Gas1_FL_RATE_LIM = 0x35,  //length = 2
        TCD_Gas1_FlowAct = 0x37,
        TCD_Gas1_FL_RDY_THRSH = 0x3E, //length = 1
        TCD_Gas1_FL_RDY_THRSH_LIM = 0x3F,
        TCD_Gas1_FL_RDY_DELAY = 0x40, //length = 2
        TCD_Gas1_FL_RDY_DELAY_LIM = 0x41,//length = 4
        TCD_Gas1_ACT_FLOW_OFS = 0x49, //length = 2
        TCD_Gas1_ACT_FLOW_OFS_LIM = 0x4A,//length = 4

        /// <summary>
        /// GAS Type
        /// </summary>
        TCD_Gas1_GasType = 0x4F,      //length = 1
        /// <summary>
        /// TCD gas type and its limit sit four codes above ECD's 0x4B/0x4C, so the two detectors
        /// cannot share one gas-type code.
        /// </summary>
        TCD_Gas1_GAS_TYPE_LIM = 0x50, //length = 4

        /// <summary>
        /// TCD has one gas channel, so 0x68, 0x6B and 0x70 carry filament, signal and autozero tags
        /// here. On FID, NPD and FPD the nearby codes 0x69 to 0x71 belong to gas channels.
        /// </summary>
        TCD_FilamentStatus = 0x68,    //length = 2

        /// <summary>
        /// The signal level is at 0x6B on TCD and 0x5B on ECD, but at 0x9B on FID, NPD, FPD, PDD
        /// and GDI. The tag must be chosen by detector type; all of these are 4 bytes.
        /// </summary>
        TCD_SignalLevel = 0x6B,       // length = 4

        TCD_AUTOZERO_STATUS = 0x70,   // length = 2

        //--------------FPD - 00.79 ---------- 
        //***** Tags for FPD *******/

        // FPD ID
        // 01		
        // 02		
        // 03 -> Serial Number LSB
        // 04		
        // 05 -> Firmware Version
        // 06 -> Status (new)
        // 09 -> Hardware config (new)
        // 0A -> Hardware status (new)
        // 0B -> Flame status (new)
        FPD_SerialNumber = 0x03,

        /// <summary>
        /// FPD FIRMWARE Version
        /// </summary>
        FPD_FirmwareVersion = 0x05,

        FPD_Status = 0x06,

        //------Base- ------ 
        FPD_BASE_TEMP_SET = 0x11,
        /// <summary>
        /// FPD has two heated zones. The base heater uses the shared 0x11 to 0x25 layout, and the
        /// cell heater repeats it 0x20 higher. For example, FPD_CELL_TEMP_SETP is 0x11 + 0x20 =
        /// 0x31 and FPD_CELL_RDY_THRSH is 0x20 + 0x20 = 0x40. The cell has no rate tags at 0x34 or
        /// 0x35.
        /// </summary>
        FPD_BASE_TEMP_LIM = 0x12,

        /// <summary>
        /// On/Off
        /// </summary>
        FPD_BASE_TemperatureOn = 0x13,

        /// <summary>
        /// Closed Loop 10 To 240
        /// </summary>
        FPD_BASE_TEMP_RATE = 0x14,
        FPD_BASE_TEMP_RATE_LIM = 0x15,

        FPD_BASE_TemperatureAct = 0x17,

        FPD_BASE_ACT_TEMP_OFS = 0x18,
        FPD_BASE_ACT_TEMP_OFS_LIM = 0x19,

        FPD_BASE_RDY_THRSH = 0x20,    //length=1
        FPD_BASE_RDY_THRSH_LIM = 0x21,//length =2
        FPD_BASE_RDY_DELAY = 0x22,    //length= 2
        FPD_BASE_RDY_DELAY_LIM = 0x23,//length = 4
        FPD_BASE_MSK_THRSH = 0x24,    //length = 2
        FPD_BASE_MSK_THRSH_LIM = 0x25,//length = 4

        //---- Manifold -----
        FPD_ManifoldTemperatureAct = 0x2A,
        FPD_ACT_MANIFOLD_OFS = 0x2B,
        FPD_ACT_MANIFOLD_OFS_LIM = 0x2C,

        //---- Cell -----
        FPD_HEATER_PERC = 0xE0,       //length = 2  (perc)

        /// <summary>
        /// The cell heater takes 0x31 to 0x45, where the other detectors keep Gas1, so FPD's gas
        /// channels start one 0x20 stride later. FPD_Gas1 (air) starts at 0x51 and FPD_Gas2 (H2) at
        /// 0x71. As a result FPD_Gas1_FlowSet equals FID_Gas2_FlowSet, not FID_Gas1_FlowSet.
        /// </summary>
        FPD_CELL_TEMP_SETP = 0x31,
        FPD_CELL_TEMP_LIM = 0x32,
        FPD_CELL_TEMP_ONOFF = 0x33,

        FPD_ACT_CELL_TEMP = 0x37,
        FPD_ACT_CELL_TEMP_OFS = 0x38,
        FPD_ACT_CELL_TEMP_OFS_LIM = 0x39,

        FPD_CELL_RDY_THRSH = 0x40,
        FPD_CELL_RDY_THRSH_LIM = 0x41,
        FPD_CELL_RDY_DELAY = 0x42,
        FPD_CELL_RDY_DELAY_LIM = 0x43,
        FPD_CELL_MSK_THRSH = 0x44,
        FPD_CELL_MSK_THRSH_LIM = 0x45,

        /// <summary>
        /// The cell heater percentage is 0xE1, next to the shared 0xE0 used for the base heater.
        /// </summary>
        FPD_CELL_HEATER_PERC = 0xE1,

        //---- Air ----
        FPD_Gas1_FlowSet = 0x51,
        FPD_Gas1_FL_SETP_LIM = 0x52,
        FPD_Gas1_FlowOn = 0x53,
        FPD_Gas1_FL_RATE = 0x54,
        FPD_Gas1_FL_RATE_LIM = 0x55,
        FPD_Gas1_FlowAct = 0x57,
        FPD_Gas1_FL_RDY_THRSH = 0x5E,
        FPD_Gas1_FL_RDY_THRSH_LIM = 0x5F,
        FPD_Gas1_FL_RDY_DELAY = 0x60,
        FPD_Gas1_FL_RDY_DELAY_LIM = 0x61,
        FPD_Gas1_ACT_FLOW_OFS = 0x69,
        FPD_Gas1_ACT_FLOW_OFS_LIM = 0x6A,

        //---- H2 ----
        FPD_Gas2_FlowSet = 0x71,
        FPD_Gas2_FL_SETP_LIM = 0x72,
        FPD_Gas2_FlowOn = 0x73,
        FPD_Gas2_FL_RATE = 0x74,
        FPD_Gas2_FL_RATE_LIM = 0x75,
        FPD_Gas2_FlowAct = 0x77,
        FPD_Gas2_FL_RDY_THRSH = 0x7E,
        FPD_Gas2_FL_RDY_THRSH_LIM = 0x7F,
        FPD_Gas2_FL_RDY_DELAY = 0x80,
        FPD_Gas2_FL_RDY_DELAY_LIM = 0x81,
        FPD_Gas2_ACT_FLOW_OFS = 0x89,
        FPD_Gas2_ACT_FLOW_OFS_LIM = 0x8A,

        /// <summary>
        /// FPD uses the FID codes and names for ignition, acquisition frequency, signal level,
        /// ignition threshold, signal offset and flame control. Only
        /// FPD_PHOTO_MULT_TUBE_VOLT_SETP_LIM at 0xAD has no FID counterpart.
        /// </summary>
        FPD_IGNITION_PROC_LIM = 0x92, //0-1 bit
        FPD_ACQ_FREQUENCY_LIM = 0x94, //2-3 bit

        FPD_SignalLevel = 0x9B,       //4 byte: signal level
        FPD_IGNITION_THRESH_LIM = 0x9D,//0-3 bit
        FPD_SIGNAL_OFFSET_LIM = 0xA3, //0-3 bit

        FPD_FlameOn = 0xA4,           //        bit(0)-start ignition procedure, bit(1) - kill flame
        FPD_PHOTO_MULT_TUBE_VOLT_SETP_LIM = 0xAD,//  0-2 bit

        //--------------PDD - 00.79 ----------

        /// <summary>
        /// PDD  serial number
        /// </summary>
        PDD_SerialNumber = 0x03,

        /// <summary>
        /// PDD firmware version
        /// </summary>
        PDD_FirmwareVersion = 0x05,

        /// <summary>
        /// Status
        /// </summary>
        PDD_Status = 0x06,

        //---- Temperature -----
        PDD_TEMP_SET = 0x11,

        PDD_TEMP_LIM = 0x12,

        /// <summary>
        /// On/Off
        /// </summary>
        PDD_TemperatureOn = 0x13,

        /// <summary>
        /// Closed Loop 10 To 240
        /// </summary>
        PDD_TEMP_RATE = 0x14,

        PDD_TEMP_RATE_LIM = 0x15,
        PDD_TemperatureAct = 0x17,
        PDD_ACT_TEMP_OFS = 0x18,
        PDD_ACT_TEMP_OFS_LIM = 0x19,
        PDD_RDY_THRSH = 0x20,
        PDD_RDY_THRSH_LIM = 0x21,
        PDD_RDY_DELAY = 0x22,
        PDD_RDY_DELAY_LIM = 0x23,
        PDD_MSK_THRSH = 0x24,

        PDD_MSK_THRSH_LIM = 0x25,

        /// <summary>
        /// Manifold temperature
        /// </summary>
        PDD_ManifoldTemperatureAct = 0x2A,
        PDD_ACT_MANIFOLD_OFS = 0x2B,
        PDD_ACT_MANIFOLD_OFS_LIM = 0x2C,

        PDD_HEATER_PERC = 0xE0,       //length = 2  (perc)

        PDD_PULSE_GEN_ON = 0x91,      //length = 1
        /// <summary>
        /// PDD and GDI both put acquisition frequency at 0x93 with its limit at 0x94; FID and FPD
        /// name only the 0x94 limit.
        /// </summary>
        PDD_ACQ_FREQUENCY = 0x93,     //length = 1
        PDD_ACQ_FREQUENCY_LIM = 0x94,

        PDD_SignalLevel = 0x9B,       //length = 4

        /// <summary>
        /// 0xA4 here is a 1-byte status, while FID_FlameOn at the same code is 2 bytes.
        /// </summary>
        PDD_PULSE_GENER_STATUS = 0xA4,//length = 1

        PDD_SIGNAL_FREQUENCY = 0xA9,  //length = 1

        //--------------GDI - 00.80  ---------- 
        //*** Tags for GDIx ***/

        // GDI ID		
        // 01		
        // 02		
        // 03 -> Serial Number		
        // 04		
        // 05 - > Firmware Version		
        // 06 -> Status (new)		
        // 09 -> Hardware config (new)		
        // 0A -> Hardware status (new)		
        // 0B -> Flame status (new)

        GDI_SerialNumber = 0x03,

        /// <summary>
        /// GDI Firmware Version
        /// </summary>
        GDI_FirmwareVersion = 0x05,

        /// <summary>
        /// Status
        /// </summary>
        GDI_Status = 0x06,

        //	Temperature		bit 1
        GDI_TEMP_SET = 0x11,

        /// <summary>
        /// GDI notes 4 bytes for the temperature limit, where FID, ECD and NPD note 1. Take the
        /// width for the module addressed.
        /// </summary>
        GDI_TEMP_LIM = 0x12,          //length = 4

        /// <summary>
        /// On/Off
        /// </summary>
        GDI_TemperatureOn = 0x13,     //length = 1

        /// <summary>
        /// Closed Loop 10 To 240
        /// </summary>
        GDI_TEMP_RATE = 0x14,         //length = 1

        GDI_TEMP_RATE_LIM = 0x15,     //length = 2

        /// <summary>
        /// Temperature Actual
        /// </summary>
        GDI_TemperatureAct = 0x17,

        /// <summary>
        /// Temperature offset
        /// </summary>
        GDI_ACT_TEMP_OFS = 0x18,

        GDI_ACT_TEMP_OFS_LIM = 0x19,  //length = 2
        GDI_RDY_THRSH = 0x20,         //length=1
        GDI_RDY_THRSH_LIM = 0x21,    //length= 2
        GDI_RDY_DELAY = 0x22,         //length = 2
        GDI_RDY_DELAY_LIM = 0x23,     //length = 4
        GDI_MSK_THRSH = 0x24,         //length = 2
        GDI_MSK_THRSH_LIM = 0x25,     //length = 4

        /// <summary>
        /// Manifold temperature
        /// </summary>
        GDI_ManifoldTemperatureAct = 0x2A,
        GDI_ACT_MANIFOLD_OFS = 0x2B,  //length = 2
        GDI_ACT_MANIFOLD_OFS_LIM = 0x2C,//length = 4

        /// <summary>
        /// GDI_TSET_MAX_TEMP uses 0x2E, the code TCD uses for its filament setpoint.
        /// </summary>
        GDI_TSET_MAX_TEMP = 0x2E,     //length = 2

        GDI_HEATER_PERC = 0xE0,       //length = 2  (perc)

        /// <summary>
        /// GDI gas channels keep the 0x20 stride from 0x31 and the FID offsets up to the
        /// ready-delay limit. After that they diverge: channel 1 has gas type at 0x48 and full
        /// scale at 0x4A, where FID keeps its flow offset at 0x49/0x4A.
        /// </summary>
        GDI_G1_FL_SETP = 0x31,
        GDI_G1_FL_SETP_LIM = 0x32,
        GDI_G1_FL_ONOFF = 0x33,
        GDI_G1_FL_RATE = 0x34,        //length = 1
        GDI_G1_FL_RATE_LIM = 0x35,    //length = 2
        GDI_G1_ACT_FLOW = 0x37,
        GDI_G1_FL_RDY_THRSH = 0x3E,   // length = 2
        GDI_G1_FL_RDY_THRSH_LIM = 0x3F,//length = 4

        GDI_G1_FL_RDY_DELAY = 0x40,   // length = 2 - only on GD10/20
        GDI_G1_FL_RDY_DELAY_LIM = 0x41,//length = 4 - only on GD10/20

        GDI_G1_GAS_TYPE = 0x48,       //length=1
        GDI_G1_GAS_TYPE_LIM = 0x49,   //length = 2
        GDI_G1_FULL_SCALE = 0x4A,     //length = 1
        GDI_G1_FULL_SCALE_LIM = 0x4B, //length = 2  1-10

        GDI_G2_FL_SETP = 0x51,        //length = 2
        GDI_G2_FL_SETP_LIM = 0x52,    //length = 4
        GDI_G2_FL_ONOFF = 0x53,       // length = 1
        GDI_G2_FL_RATE = 0x54,        //length = 1
        GDI_G2_FL_RATE_LIM = 0x55,    //length = 2
        GDI_G2_ACT_FLOW = 0x57,
        GDI_G2_FL_RDY_THRSH = 0x5E,   // length = 1
        GDI_G2_FL_RDY_THRSH_LIM = 0x5F,//length = 4
        GDI_G2_FL_RDY_DELAY = 0x60,   // length = 2  - only on GD10/20
        GDI_G2_FL_RDY_DELAY_LIM = 0x61,//length = 4  - only on GD10/20
        GDI_G2_GAS_TYPE = 0x68,       //length = 1
        GDI_G2_GAS_TYPE_LIM = 0x69,   //length = 2
        GDI_G2_FULL_SCALE = 0x6A,     //lengt = 1
        GDI_G2_FULL_SCALE_LIM = 0x6B, //length= 2

        GDI_G3_FL_SETP = 0x71,
        GDI_G3_FL_SETP_LIM = 0x72,
        GDI_G3_FL_ONOFF = 0x73,
        GDI_G3_FL_RATE = 0x74,
        GDI_G3_FL_RATE_LIM = 0x75,
        GDI_G3_ACT_FLOW = 0x77,
        GDI_G3_FL_RDY_THRSH = 0x7E,
        GDI_G3_FL_RDY_THRSH_LIM = 0x7F,
        GDI_G3_FL_RDY_DELAY = 0x80,   // only on PID
        GDI_G3_FL_RDY_DELAY_LIM = 0x81,//only on PID
        GDI_G3_GAS_TYPE = 0x88,
        GDI_G3_GAS_TYPE_LIM = 0x89,
        GDI_G3_FULL_SCALE = 0x8A,
        GDI_G3_FULL_SCALE_LIM = 0x8B,//2

        GDI_ACQ_FREQUENCY = 0x93,     //length = 1	1-10
        GDI_ACQ_FREQUENCY_LIM = 0x94, //length = 1

        GDI_SignalLevel = 0x9B,       //length = 4

        GDI_SIGNAL_OFFSET = 0xA2,
        GDI_SIGNAL_OFFSET_LIM = 0xA3,
        GDI_SIGNAL_FREQUENCY = 0xA9,
        GDI_ADC_FULL_SCALE = 0xB1,    // 1-16
        GDI_ADC_FULL_SCALE_LIM = 0xB2,//2

        //------------ VALVE -----------

        //Gc 15.41, I/O Controller FW 01.67
        //---- Tags for SSL and PTV ------
        SSL_SerialNumber = 0x03,
        SSL_FirmwareVersion = 0x05,
        SSL_CarrierGasType = 0x07,
        SSL_K_VALUE = 0x09,
        SSL_FlowMode = 0x12,

        /// <summary>
        /// Inlet tags differ from detector tags: setpoint, on/off and actual sit at +1, +3 and +7
        /// of each block. The blocks are temperature 0x21, pressure 0x51, split 0x81, purge 0xA1
        /// and column flow 0xC1. So SSL_TemperatureSet is 0x21, while detector temperature
        /// setpoints are 0x11.
        /// </summary>
        SSL_TemperatureSet = 0x21,
        SSL_TemperatureOn = 0x23,
        SSL_TemperatureAct = 0x27,
        /// <summary>
        /// SSL reads its manifold temperature at 0x3A, but PTV_ManifoldTemperatureAct is 0x39. It
        /// is the one SSL/PTV name pair here whose values differ, so do not reuse an SSL tag for
        /// PTV without checking.
        /// </summary>
        SSL_ManifoldTemperatureAct = 0x3A,


        SSL_PressureSet = 0x51,
        SSL_PressureOn = 0x53,
        SSL_PressureAct = 0x57,


        SSL_SplitFlowSet = 0x81,
        SSL_SplitFlowOn = 0x83,
        SSL_SplitFlowAct = 0x87,


        SSL_PurgeFlowSet = 0xA1,
        SSL_PurgeFlowOn = 0xA3,
        SSL_PurgeFlowAct = 0xA7,


        SSL_ColumnFlowSet = 0xC1,
        SSL_ColumnFlowOn = 0xC3,
        SSL_ColumnFlowAct = 0xC7,

        SSL_BackflushCtrl = 0xD1,	// length=2

        //-------PTV - 79 ---------	
        PTV_SerialNumber = 0x03,
        PTV_FirmwareVersion = 0x05,
        PTV_CarrierGasType = 0x07,
        PTV_K_VALUE = 0x09,
        PTV_FlowMode = 0x12,

        PTV_TemperatureSet = 0x21,
        PTV_TemperatureOn = 0x23,
        PTV_TemperatureAct = 0x27,
        PTV_ManifoldTemperatureAct = 0x39,


        PTV_PressureSet = 0x51,
        PTV_PressureOn = 0x53,
        PTV_PressureAct = 0x57,


        PTV_SplitFlowSet = 0x81,
        PTV_SplitFlowOn = 0x83,
        PTV_SplitFlowAct = 0x87,


        PTV_PurgeFlowSet = 0xA1,
        PTV_PurgeFlowOn = 0xA3,
        PTV_PurgeFlowAct = 0xA7,


        PTV_ColumnFlowSet = 0xC1,
        PTV_ColumnFlowOn = 0xC3,
        PTV_ColumnFlowAct = 0xC7,

        PTV_BackflushCtrl = 0xD1,	// length=2

        /// <summary>
        /// Only PTV has cryogenic tags here: gas type 0xD3, threshold 0xD7 and a 2-byte timeout at
        /// 0xD9.
        /// </summary>
        PTV_CryoGasType = 0xD3,
        PTV_CryoThreshold = 0xD7,
        PTV_CryoTimeout = 0xD9,	// length=2

        //------------ VALVE -----------

        //Gc 15.41, I/O Controller FW 01.67
        //---- Tags for Aux Control ------
        AuxControl_SerialNumber = 0x03,
        AuxControl_FirmwareVersion = 0x05,
        /// <summary>
        /// Heater 1 uses 0x11/0x13/0x17 and heater 2 uses 0x31/0x33/0x37, 0x20 apart. Set, on/off
        /// and actual use the same offsets as detector temperature tags.
        /// </summary>
        AuxControl_Temperature1Set = 0x11,
        AuxControl_Temperature1On = 0x13,
        AuxControl_Temperature1Act = 0x17,
        AuxControl_Temperature2Set = 0x31,
        AuxControl_Temperature2On = 0x33,
        AuxControl_Temperature2Act = 0x37,
        /// <summary>
        /// The eight valve tags are consecutive, so valve n is 0x5F + n; for example, valve 5 is
        /// 0x64. Each is 2 bytes.
        /// </summary>
        EXTV_SPEC_VALVE1_ONOFF = 0x60,// length=2
        EXTV_SPEC_VALVE2_ONOFF = 0x61,// length=2	
        EXTV_SPEC_VALVE3_ONOFF = 0x62,// length=2	
        EXTV_SPEC_VALVE4_ONOFF = 0x63,// length=2	
        EXTV_SPEC_VALVE5_ONOFF = 0x64,// length=2	
        EXTV_SPEC_VALVE6_ONOFF = 0x65,// length=2	
        EXTV_SPEC_VALVE7_ONOFF = 0x66,// length=2	
        EXTV_SPEC_VALVE8_ONOFF = 0x67,// length=2	


        //----- AuxCarrier -----
        AuxCarrier_SerialNumber = 0x03,
        AuxCarrier_FirmwareVersion = 0x05,


        /// <summary>
        /// Aux carrier pressure channels are 0x20 apart (0x71, 0x91, 0xB1), each with set at +0,
        /// on/off at +2 and actual at +6. The flow channels start at 0xD1 and are only 0x10 apart,
        /// with the same +0/+2/+6 offsets. A fourth pressure channel on the 0x20 stride would land
        /// on 0xD1, which is already AuxCarrier_Chan1_FlowSet. A fourth flow channel would need
        /// 0x101, which does not fit the byte underlying type.
        /// </summary>
        AuxCarrier_Chan1_PressureSet = 0x71,
        AuxCarrier_Chan1_PressureOn = 0x73,
        AuxCarrier_Chan1_PressureAct = 0x77,


        AuxCarrier_Chan2_PressureSet = 0x91,
        AuxCarrier_Chan2_PressureOn = 0x93,
        AuxCarrier_Chan2_PressureAct = 0x97,


        AuxCarrier_Chan3_PressureSet = 0xB1,
        AuxCarrier_Chan3_PressureOn = 0xB3,
        AuxCarrier_Chan3_PressureAct = 0xB7,


        AuxCarrier_Chan1_FlowSet = 0xD1,
        AuxCarrier_Chan1_FlowOn = 0xD3,
        AuxCarrier_Chan1_FlowAct = 0xD7,

        AuxCarrier_Chan2_FlowSet = 0xE1,
        AuxCarrier_Chan2_FlowOn = 0xE3,
        AuxCarrier_Chan2_FlowAct = 0xE7,

        AuxCarrier_Chan3_FlowSet = 0xF1,
        AuxCarrier_Chan3_FlowOn = 0xF3,
        AuxCarrier_Chan3_FlowAct = 0xF7,

        //-------- OVEN - 00.80 ------------- 
        //--- Tags for the Oven Controller ---
        Oven_DeviceType = 0x01,
        /// <summary>
        /// The firmware version is at 0x02 here and on the main unit, but at 0x05 on detectors,
        /// inlets and aux modules.
        /// </summary>
        Oven_FirmwareVersion = 0x02,
        Oven_TemperatureSet = 0x11,
        OVEN_TEMP_SETP_LIM = 0x12,
        Oven_TemperatureOn = 0x13,
        /// <summary>
        /// The oven rate limit is at 0x16, not 0x15 as on detectors. Setpoint, limit, on/off and
        /// actual keep the detector codes 0x11, 0x12, 0x13 and 0x17.
        /// </summary>
        OVEN_TEMP_RATE_LIM = 0x16,
        Oven_TemperatureAct = 0x17,
        OVEN_TEMP_RDY_DELAY_LIM = 0x23,
        /// <summary>
        /// On detectors 0x2A is the manifold temperature; on the oven it is the power level.
        /// </summary>
        Oven_PowerLevelActual = 0x2A,
        Oven_FlapPosition = 0x47,

        //--- Oven Controller spec. tags    
        OVEN_SPEC_CRYO_THRSH_LIM = 0x63,
        OVEN_SPEC_CRYO_TIMOUT_LIM = 0x65,

        //-------- Main - 00.80  ------------
        //--- Tags for the Main Unit Controller ---
        Main_FirmwareVersion = 0x02,
        /// <summary>
        /// Tag codes are not byte offsets. Main_MACAddress at 0x0E is 6 bytes, yet Main_IPAddress
        /// is at 0x10. Take the size of a value from its noted width, never from the gap to the
        /// next code.
        /// </summary>
        Main_StatusBytes = 0x03,	//  byte
        Main_DigIOStatus = 0x04,	//  byte
        Main_ACMainVoltage = 0x05,	//  word
        Main_AmbientPressure = 0x06,	//  word
        Main_ElectronicsTemperature = 0x07,	//  byte
        Main_GCState = 0x08,	//  byte
        Main_DeviceList = 0x09,	//  bytes
        Main_Date = 0x0A,	//  dword
        Main_Time = 0x0B,	//  dword
        Main_TotalRuns = 0x0D,	//  dword
        Main_MACAddress = 0x0E,	//  6bytes
        Main_IPAddress = 0x10,	//  4bytes
        Main_NetworkMask = 0x12,	//  4bytes
        Main_GatewayAddress = 0x14,	//  4bytes
        Main_DataSystemPort = 0x16,	//  word
        Main_TelnetPort = 0x18,	//  word
        Main_BootloaderPort = 0x1A,	//  word
        Main_AlarmCode = 0x1C,	//  word
        Main_HMISoftwareVersion = 0x20,	//  dword
        Main_SetMaintZones = 0x28,	//  byte
        Main_RunTime = 0x30,	//  dword
        Main_ElapsedTime = 0x31,	//  dword
        Main_RemainingTime = 0x32,	//  dword
        Main_AcqFlags = 0x39,	//  byte
        Main_SubStatus = 0x3A,	//  dword
        Main_RAMP_POSITION = 0x3B,	//  byte
        Main_FirmwareVersionBinary = 0x52,	//  dword
        /// <summary>
        /// The Enl tags have their own codes and widths: 4 bytes for status, device list and
        /// maintenance zones, and a dword for the alarm code. The tags without Enl keep their
        /// smaller noted widths (byte, bytes, word and byte).
        /// </summary>
        Main_StatusBytesEnl = 0x53,	//  4bytes
        Main_Detector_Status = 0x54,	//  word
        Main_DeviceListEnl = 0x59,	//  4bytes
        Main_AlarmCodeEnl = 0x6C,	//  dword
        Main_SetMaintZonesEnl = 0x78,	//  4bytes
        Main_GcReboot = 0xF1,	//  byte


        //-------- Method Parameters - 00.80  ------------
        //*** Inlet method parameters ***/
        InletMethod_TemperatureSet = 0x01,            // 2 bytes; unit: Deg. C;  range: 40 to 400
        /// <summary>
        /// Method, config and column blocks each restart their codes near 0x00, so they overlap
        /// each other and the live-value tags. For example, InletMethod_TemperatureSet,
        /// DetMethod_TemperatureSet, OvenMethod_InitialTemperature, Config_OvenMaxTemperature and
        /// Column_NominalID are all 0x01. Which block a code belongs to must travel with it.
        /// </summary>
        InletMethod_TemperatureOn = 0x02,             // 1 byte;  unit: none;    values: 0 = off,  1 = on
        InletMethod_PressureSet = 0x04,               // 4 bytes; unit: kPa;     range: 0.01 to 999.99; resolution: 0.001 increments
        InletMethod_PressureOn = 0x05,                // 1 byte;  unit: none;    values: 0 = off,  1 = on
        //***********  SSL and PTV    *************** /	
        InletMethod_SplitFlowSet = 0x08,              // 2 bytes; unit: 0.01 ml/min;  range: 0.00 to 999.99
        InletMethod_SplitFlowOn = 0x09,               // 1 bytes;  unit: none;    values: 0 = off,  1 = on
        InletMethod_PurgeFlowSet = 0x0C,              // 2 bytes; unit: 0.01 ml/min;  range: 0.00 to 999.99
        InletMethod_PurgeFlowOn = 0x0D,               // 1 bytes;  unit: none;    values: 0 = off,  1 = on
        InletMethod_ColumnFlowSet = 0x0E,             // 2 bytes; unit: 0.01 ml/min;  range: 0.00 to 999.99
        InletMethod_ColumnFlowOn = 0x0F,              // 1 bytes;  unit: none;    values: 0 = off,  1 = on
        InletMethod_CarrierMode = 0x10,               // 1 byte;   unit: none;    values: 0 = constant flow, 
                                                      //                                  1  = constant pressure
        InletMethod_VacuumCompensationOn = 0x11,      // 1 byte;  unit: none;    values: 0 = off,  1 = on

        //* Gas Saver *		
        InletMethod_GasSaverOn = 0x14,                // 1 byte;   unit: none;  values: 0 = off, 1 = on
        InletMethod_GasSaverFlow = 0x15,              // 2 bytes ; unit:  0.01 ml/min; range: 0.00 to 999.99 
        InletMethod_GasSaverTime = 0x16,              // 4 bytes; unit:  minutes; range: 0.00 to 999.99 

        //* Split method mode  
        InletMethod_SplitMode = 0x20,                 // 1 byte;  unit: none;      0 = Open Split
                                                      //                              1 = Closed Split
        InletMethod_SplitRatio = 0x21,                // 2 bytes;  unit: 0.01 ml/min; range: 0.00 to 99.99
        InletMethod_SplitlessTime = 0x22,             // 4 bytes;  unit: min ;        range: 0.00 to 999.99
        InletMethod_ConstantSeptumPurgeOn = 0x24,     // 1 byte; unit: none;       values: 0 = off,  1 = on
        InletMethod_StopPurgeTime = 0x25,             // 4 bytes;  unit: min ;        range: 0.00 to 999.99

        //* Surge ctrl parameters    
        InletMethod_SurgePressure = 0x28,             // 4 bytes; unit: kPa;  range 0.01 ot 999.99
        InletMethod_SurgeTime = 0x29,                 // 4 bytes; unit: min;  range: 0.00 to 999.99

        //* Carrier flow program: Initial condition
        InletMethod_CarrierInitialTime = 0x2C,        // 4 bytes; unit: minutes;      range: 0.00 to 999.99 

        //* Carrier flow program: Ramps 
        InletMethod_CarrierNumberRamps = 0x2D,        // 1 byte;  unit: none;         Range: 0 to 9

        /// <summary>
        /// Carrier ramps take 8-code slots. Ramp n rate is 0x30 + 8n, its value is +1 and its hold
        /// time +2; for example, ramp 02 rate is 0x30 + 16 = 0x40. Only ramps 00 to 02 are named,
        /// and the next slot on that stride, 0x48, is InletMethod_CTBackflushEnable.
        /// </summary>
        InletMethod_CarrierRampRate00 = 0x30,         // 4 bytes; unit: ml/min/min;   Range: 0.01 to 655,000
        InletMethod_CarrierRampValue00 = 0x31,        // 2 bytes; unit: ml/min;       Range: 0.00 to 999.99
        InletMethod_CarrierRampHoldTime00 = 0x32,     // 4 bytes; unit: minutes;      Range: 0.00 to 999.99

        InletMethod_CarrierRampRate01 = 0x38,         // 4 bytes; unit: ml/min/min;   Range: 0.01 to 655,000
        InletMethod_CarrierRampValue01 = 0x39,        // 2 bytes; unit: ml/min;       Range: 0.00 to 999.99
        InletMethod_CarrierRampHoldTime01 = 0x3A,     // 4 bytes; unit: minutes;      Range: 0.00 to 999.99

        InletMethod_CarrierRampRate02 = 0x40,         // 4 bytes; unit: ml/min/min;   Range: 0.01 to 655,000
        InletMethod_CarrierRampValue02 = 0x41,        // 2 bytes; unit: ml/min;       Range: 0.00 to 999.99
        InletMethod_CarrierRampHoldTime02 = 0x42,     // 4 bytes; unit: minutes;      Range: 0.00 to 999.99

        //***** Fast Centered Transfer *******
        InletMethod_CTBackflushEnable = 0x48,         // 1 byte;  range: boolean
        InletMethod_CTBackflushStartTime = 0x49,      // 4 bytes; unit: minutes;      Range: 0.00 to 999.99
        InletMethod_CTBackflushCustomDuration = 0x4A, // 4 bytes; unit: minutes;      Range: 0.00 to 999.99
        InletMethod_CTBackflushCustomDurationEnable = 0x4B, // 1 byte;    values: 0 = off, 1 = on

        //***** PTV *******
        InletMethod_PTV_PressureRampsOn = 0x50, // 1 byte; values: 0=off, 1=enable
        /// <summary>
        /// PTV method stages each take their own 0x10 block: inject 0x50 to 0x56, evaporation 0x60
        /// to 0x66, transfer 0x70 to 0x74 and cleaning 0x80 to 0x85.
        /// </summary>
        InletMethod_PTV_InjectPressure = 0x54,  //  4 bytes;    unit: 0.01 kPa;     range: 0.00 to 655,355
        InletMethod_PTV_InjectTime = 0x55,      //  4 bytes;    unit: min;          range: 0.00 to 999.99
        InletMethod_PTV_VentFlow = 0x56,        //  2 bytes;    unit: 0.01 ml/min;  range: 0.00 to 999.99

        /* PTV - Evaporation    */
        InletMethod_PTV_EvapOn = 0x60, // 1 byte; values: 0=off, 1=enable
        InletMethod_PTV_EvapPressure = 0x61, // 4 bytes; unit: 0.01 kPa; range: 0.00 to 655,355
        /// <summary>
        /// At 0.01 C/min per count, 14,400.00 C/min is 1,440,000. That needs more than 2 bytes, so
        /// the rate is 4 bytes; the same holds for the transfer and clean rates.
        /// </summary>
        InletMethod_PTV_EvapRate = 0x62, // 4 bytes; unit: 0.01 C/min;  range: 0.00 to 14,400.00
        InletMethod_PTV_EvapTemperature = 0x63, // 4 bytes; unit: Deg. C;  range: 40 to 400 
        InletMethod_PTV_EvapTime = 0x64,          // 4 bytes; unit: min.;     range: 0.00 to 999.99
        InletMethod_PTV_EvapFlow = 0x65,                            // 2 bytes; unit: 0.01 ml/min; range: 0.00 to 999.99
        InletMethod_PTV_InjEvapBackflushEnable = 0x66, // 1 byte; values: 0=off, 1=enable

        /* PTV - Transfer */
        InletMethod_PTV_TransferPressure = 0x70, // 4 bytes; unit: 0.01 kPa; range: 0.00 to 655,355
        InletMethod_PTV_TransferRate = 0x71,      // 4 bytes; unit: 0.01 C/min; range: 0.00 to 14,400.00
        InletMethod_PTV_TransferTemperature = 0x72, // 4 bytes; unit: Deg. C; range: 40 to 400 
        InletMethod_PTV_TransferTime = 0x73,      // 2 bytes; unit: min.;    range: 0.00 to 999.99
        InletMethod_PTV_TransferDelay = 0x74,     // 4 bytes; unit: min;     range: 0.00 to 999.99

        /* PTV - Cleaning  */
        InletMethod_PTV_CleanOn = 0x80, // 1 byte;     values: 0=off, 1=on
        InletMethod_PTV_CleanRate = 0x81,         // 4 bytes; unit: 0.01 C/min;  range: 0.00 to 14,400.00
        InletMethod_PTV_CleanTemperature = 0x82,  // 4 bytes; unit: Deg. C;      range: 40 to 400
        InletMethod_PTV_CleanTime = 0x83,         // 4 bytes; unit: min.;        range: 0.00 to 999.99
        InletMethod_PTV_CleanFlow = 0x84,                           // 2 bytes; unit: 0.01 ml/min
        InletMethod_PTV_CleanBackflushEnable = 0x85, // 1 byte; values: 0=off, 1=enable

        /* PTV - Post Cycle Temp  */
        InletMethod_PTV_PostCycleTemperatureMode = 0x90, // 1 byte; values:0=oven, 1=inj

        //* SSL - Helium conservation mode control (HCM)
        InletMethod_SSL_HeConserveModeEnable = 0x98,  // 1 byte;  values: boolean
        InletMethod_SSL_HeConserveHeDelay = 0x99,     // 4 bytes; unit: min;   range: 0.00 to 999.99
        InletMethod_SSL_GSVStartTime = 0x9A,          // 4 bytes; unit: min;   range: 0 to 30.0
        InletMethod_SSL_GSVDurationTime = 0x9B,       // 4 bytes; unit: min;   range: 0 to 30.0

        //** DETECTORS 
        //* Each detectors includes a subset of the
        // GENERAL:  (general parameters to all detectors)
        // 				 - Temperature setpoint
        // 				 - Temperature On/Off
        // 				 - Gas 1 flow setpoint
        // 				 - Gas 1 flow On/Off
        //
        // FID: 		 - FID ignition Threshold
        // TCD: 		 - Reference Current setpoint / Catalyst Filament Current
        // ECD: 		 - Negative Pulse Width setpoint
        // 				 - Negative Pulse Amplitude setpoint
        // NPD: 		 - NPD Source Current setpoint
        // 				 - NPD Polarization Voltage setpoint 

        // GENERAL
        DetMethod_TemperatureSet = 0x01,  // 2 bytes;  unit: Deg. C;  range: FID, GDI, GDx: 100 to 450; ECD: 100 to 400; NPD: 250 to 450; TCD: 100 to 450
        DetMethod_TemperatureOn = 0x02,   // 1 byte;   unit: none;     values: 0 = off,  1 = on

        DetMethod_HydrogenFlowSet = 0x10, // 2 bytes; unit: ml/min;    range: 0.00 to 255.00
        DetMethod_HydrogenFlowOn = 0x11,  // 1 byte;   unit: none;      values: 0 = off,  1 = on

        DetMethod_AirFlowSet = 0x12,      // 2 bytes; unit: ml/min;     range: 0.00 to 250.00
        DetMethod_AirFlowOn = 0x13,       // 1 byte;   unit: none;       values: 0 = off,  1 = on

        DetMethod_MakeupFlowSet = 0x14,   // 2 bytes;  unit: ml/min;    range:0.00 100.00
        DetMethod_MakeupFlowOn = 0x15,    // 1 byte;    unit: none;      values: 0 = off,  1 = on

        DetMethod_DigitalFilterSelect = 0x20, // 1 byte;   unit: none;    values: 0 = no filter, 1 = filter

        DetMethod_AutoZeroOn = 0x21,			// 1 byte; unit none;  values: 0 = off,  1 = on
        /// <summary>
        /// The range includes negative values, so these 4 bytes hold a signed quantity. Read them
        /// as unsigned and a negative offset turns into a large positive one.
        /// </summary>
        DetMethod_SignalOffset = 0x22,			// 4 bytes; Unit: millivolts;  range: FID, TCD: -2000.0 to 2000.0, GDI, GDx: -100.00 to 100.00


        // FID specific
        DetMethod_FID_FlameOn = 0x30,                   // 1 byte;     values: not on (0)/on (1)
        DetMethod_FID_IgnitionThreshold = 0x31,         // 2 bytes;  unit: pA;   range:  8000 to 15000
        DetMethod_FID_FlameOutRetryOn = 0x32,           // 1 byte;     values: off (0): only attempt to ignite once
                                                        //         on (1): attempt to ignite 3 times before reporting flameout

        // ECD specific
        DetMethod_ECD_ReferenceCurrent = 0x40,          // 4 bytes;  unit: pA;   range: 1 to 200
        DetMethod_ECD_NegativePulseWidth = 0x41,        // 2 bytes;  unit: none; range: 1 to 65535          
        // Naming according to markers in GC43 x-azz file
        DetMethod_ECD_PulseDelay = 0x43,                   // 1 bytes;  unit: none; range: 1 to 20
        DetMethod_ECD_NegativePulseAmplitude = 0x44,    // 2 bytes;  unit: none; range: 1 to 65535

        // NPD specific
        DetMethod_NPD_SourceCurrentSet = 0x50,          // 4 bytes;  unit: pA;   range: STD: 10000 to 30000, EX: 100000 to 150000
        DetMethod_NPD_SourceCurrentOn = 0x51,           // 1 byte;   unit: none;    values: 0 = off,  1 = on
        DetMethod_NPD_PolarizationVoltageSet = 0x52,    // 1 byte;  unit: none;   range: STD: 0.50 to 4.50,EX: -4.50 to -0.50
        DetMethod_NPD_SourceSaverTime = 0x57,           // 4 bytes; unit: min;  range: STD: 0.01 to 999.99; EX: 0.00 to 999.99
        DetMethod_NPD_SourceSaverOn = 0x58,             // 1 byte;  unit: none;  values: 0=off, 1=on


        // TCD specific						
        DetMethod_TCD_FilamentTemperatureSet = 0x60,    // 1 byte;    unit: none; range: 0 to 15
        DetMethod_TCD_FilamentPowerOn = 0x61,     // 1 byte;   unit: none;   values: 0 = off,  1 = on
        DetMethod_TCD_PolarityMode = 0x62,    // 1 byte;   unit: none;   values: 0 = Positive (Reference)
                                              //                                 1 = Negative (Filament)

        // FPD specific  
        DetMethod_FPD_FlameOn = 0x70,                    // 1 byte;    values: not on (0)/on (1)
        DetMethod_FPD_IgnitionThreshold = 0x71,          // 2 bytes;  unit: pA;   range:  8000 to 15000
        DetMethod_FPD_PmtVoltage = 0x72,                 // 1 byte;     range: 0 to 15
        DetMethod_FPD_CellTemperatureSet = 0x73,         // 1 byte;      unit: Deg. C;   range: 100.00 to 400.00
        DetMethod_FPD_CellTemperatureOn = 0x74,          // 1 byte;     unit: none;   values: 0 = off,  1 = on
        DetMethod_FPD_LevelLowResCompatOn = 0x75,        // 1 byte;     unit: none;   values: 0 = off,  1 = on Use 12-bit ADC level and est. freq.


        //PDD specific
        DetMethod_PDD_PulseGenOn = 0x80,                 // 1 byte;    values: 0 - off; 1 - on;
        //*** OVEN METHOD TAGS *** //
        OvenMethod_InitialTemperature = 0x01, // 2 bytes; unit: Deg. C;  range: 10.0 to operating max temp
        /// <summary>
        /// The oven initial block is 0x01 to 0x03 and the post-run block 0x10 to 0x12; the ramps
        /// start at 0x80.
        /// </summary>
        OvenMethod_TemperatureOn = 0x02, // 1 byte;  unit: none;    values: 0 = off,  1 = on
        OvenMethod_InitialTime = 0x03, // 4 bytes;    unit: min;               range: 0.00 to 999.99
        OvenMethod_PostRunTemperature = 0x10, // 2 bytes; unit: Deg. C;       range: 10.0 to operating max temp
        OvenMethod_PostRunTemperatureOn = 0x11, // 1 byte;  unit: none;             values: 0 = off,  1 = on
        OvenMethod_PostRunTime = 0x12, // 4 bytes; unit: min;     range: 0.00 to 999.99

        /// <summary>
        /// Oven ramps take 4-code slots. Ramp n rate is 0x81 + 4n, its temperature +1 and its hold
        /// time +2. With at most 20 ramps (00 to 19), the last hold time is 0x81 + 4 × 19 + 2 =
        /// 0xCF, still inside the byte range. Only ramps 00 and 01 are named.
        /// </summary>
        OvenMethod_NumberRamps = 0x80, // 1 byte; unit: none;   range:  0 to (max number of ramps) 20
        // -- RAMP 100, 200, .... ,3200 
        OvenMethod_RampRate00 = 0x81, // 4 bytes;   unit: deg C/min;  range: 0.10 to  400.1
        OvenMethod_RampTemperature00 = 0x82, // 2 bytes; unit: Deg. C;     range: 10.0 to operating max temp
        OvenMethod_RampHoldTime00 = 0x83, // 4 bytes; unit: minutes;             range: 0.00 to 999.99

        OvenMethod_RampRate01 = 0x85, // 4 bytes;   unit: deg C/min;  range: 0.10 to  400.1
        OvenMethod_RampTemperature01 = 0x86, // 2 bytes; unit: Deg. C;     range: 10.0 to opering max temp
        OvenMethod_RampHoldTime01 = 0x87, // 4 bytes; unit: minutes;             range: 0.00 to 999.99

        //*** EVENT METHOD TAGS  *** //
        EventsMethod_NumberEvents = 0x00,		// 1 byte;  unit: none; Range: 0 - 20
        EventsMethod_RunTime = 0x04,		// 4 bytes; unit: mm:ss:cc; Range: 0:00:00: - 99.59:59						
        EventsMethod_EventType = 0x05,		// 1 byte; unit: MAIN, event type id; Range: 00-FF			
        EventsMethod_EventAction = 0x06,		// 2 bytes; unit: MAIN, action; Range: 0000-0FFF			
        EventsMethod_EventValue = 0x07,		//  4 bytes; unit: value depends on event type; Range: 0000 - FFFF; 
                                              //							Subdevice index, +1 to device index val ; Range: 1-32		

        EventsMethod_MaxRunTimeEvents = 0x3F,		// 1 byte; No extension, SetValues 0xBF				

        //----[Config] Tags for module main -----			
        Config_OvenMaxTemperature = 0x01,	// 2 bytes; 40-450
        /// <summary>
        /// These oven config codes step by 2 (0x01, 0x03, 0x05, 0x07, 0x09, 0x0B) whether the value
        /// is 1 or 2 bytes wide. The cryogenics tags that follow are consecutive from 0x10.
        /// </summary>
        Config_OvenEquilibrationTime = 0x03,// 2 bytes; 0-999
        Config_OvenAutoStart = 0x05,		// 1 byte; 0=off, 1=on
        Config_OvenPrepRunTimeout = 0x07,// 1 bytes;0-120 rng2
        Config_OvenAutoPrepRunEnable = 0x09,// 1 bytes; 0=off, 1=on
        Config_OvenReadyDelay = 0x0B,		// 2 bytes; 0-9.99
        /// <summary>
        /// Oven cryogenics uses 0 = cold air and 1 = CO2, but Config_PTVCryogenicsGasType uses 0 =
        /// liquid N2 and 1 = CO2. The same byte names a different gas depending on the tag.
        /// </summary>
        Config_OvenCryogenicsGasType = 0x10,// 1 byte; 0=cold air, 1=co2
        Config_OvenCryogenicsEnable = 0x11,// 1 byte; 0=off, 1=on
        Config_OvenCryogenicsThreshold = 0x12,// 2 bytes; eg. 450
        Config_OvenCryogenicsTimeout = 0x13,// 2 bytes;	eg. 15.00


        Config_CarrierGasType = 0x20, // 1 bytes
        Config_InjPressureRateAbsMax = 0x24, // 2 bytes

        Config_PTVCryogenicsGasType = 0x28,       // 1 byte; 0=liquid N2,  1=co2
        Config_PTVCryogenicsEnable = 0x29,                     // 1 byte; 0=off, 1=on
        Config_PTVCryogenicsCoolStage = 0x2A,      // 2 bytes; eg. 450
        Config_PTVCryogenicsThreshold = 0x2B,      // 2 bytes; eg. 450
        Config_PTVCryogenicsTimeout = 0x2C,      // 2 bytes;	eg. 15.00

        Config_MakeupGasType = 0x30, // 1 bytes
        Config_TCDCarrierSource = 0x32,				// 1 byte; 0 = ext th, 1 = eth, 2 = ee2, 3 = eth-aux, 4 = isth
        Config_GDIGas1GasType = 0x38, // 1 bytes
        Config_GDIGas1FullScale = 0x39, // 2 bytes
        Config_GDIGas2GasType = 0x3A, // 1 bytes
        Config_GDIGas2FullScale = 0x3B, // 2 bytes
        Config_GDIGas3GasType = 0x3C, // 1 bytes
        Config_GDIGas3FullScale = 0x3D, // 2 bytes
        Config_GDIAdcFullScale = 0x3E, // 2 bytes
        Config_GDIMaxTemp = 0x3F, // 2 bytes

        /// <summary>
        /// Each Aux config tag is the matching main config tag plus 0x10. For example,
        /// Config_GDIGas2FullScale 0x3B becomes Config_AuxGDIGas2FullScale 0x4B, and
        /// Config_TCDCarrierSource 0x32 becomes 0x42 with the same value list.
        /// </summary>
        Config_AuxMakeupGasType = 0x40, // 1 bytes
        Config_AuxTCDCarrierSource = 0x42,				// 1 byte; 0 = ext th, 1 = eth, 2 = ee2, 3 = eth-aux, 4 = isth
        Config_AuxGDIGas1GasType = 0x48, // 1 bytes
        Config_AuxGDIGas1FullScale = 0x49, // 2 bytes
        Config_AuxGDIGas2GasType = 0x4A, // 1 bytes
        Config_AuxGDIGas2FullScale = 0x4B, // 2 bytes
        Config_AuxGDIGas3GasType = 0x4C, // 1 bytes
        Config_AuxGDIGas3FullScale = 0x4D, // 2 bytes
        Config_AuxGDIAdcFullScale = 0x4E, // 2 bytes
        Config_AuxGDIMaxTemp = 0x4F, // 2 bytes

        Config_PressureUnits = 0x52,  //1 bytes  0=psi, 1=bar, 2=kPa, 3=MPa, 4=kg/cm2

        Config_RemoteStartSignal = 0x60, // 1 bytes	[1 to 4] 0=Not avail, 1=G54-8 IN, 2=G54-PC COM, 3=G8SE OUT, 
                                         //								                 4=Device pass through
        Config_InhibitReadySignal = 0x61, // 1 bytes	[1 to 4] see the Remote Start configuration
        Config_EndRunSignal = 0x62, // 1 bytes	[1 to 4] see the Remote Start configuration
        Config_StartRunSignal = 0x63, // 1 bytes	[1 to 4] see the Remote Start configuration
        Config_GCReadyOutSignal = 0x64, // 1 bytes	[1 to 4] see the Remote Start configuration
        Config_PrepRunOutSignal = 0x65, // 1 bytes	[1 to 4] see the Remote Start configuration
        Config_MainUnitSerialNumber = 0x70, //4 bytes
        Config_ManufactureDate = 0x71, //4 bytes
        Config_ElectronicsSerialNumber = 0x72, //4 bytes
        Config_HMISerialNumber = 0x76, //4 bytes

        Config_AuxHeater1 = 0x78, // 1 bytes    0: None, 1: 1Heater, 2: 2Heaters, 3: 3Heaters
        Config_AuxHeater2 = 0x79, // 1 bytes   0: None, 1: 1Heater, 2: 2Heaters, 3: 3Heaters

        Config_ValveOvenHeater1 = 0x7A, // 1 bytes 0: None, 1: 1Heater, 2: 2Heaters, 3: 3Heaters
        Config_ValveOvenHeater2 = 0x7B, // 1 bytes 0: None, 1: 1Heater, 2: 2Heaters, 3: 3Heaters
        Config_ValveOvenValveTypes = 0x7C, //8 bytes, 0: None, 1: internal, 2: external, 3: specialty

        //----------- Configuration of the Auxiliary carrier modules	-----------
        Config_AuxCarrierGasType1 = 0x80,        // 1 byte; 0 = help, 1 = N2, 2 = H2, 3 = ultra-pure N2
        Config_AuxCarrierColumnPos1 = 0x81,        // 1 byte 0 = No col, 1 = Outlet EIO4, 2 col pos = EIO4 Coil+, 
                                                                 // 3 = EIO4 Coil-, 4 = DAC Channel 2, 5 = End user
        Config_AuxCarrierBackPressMode1 = 0x82,                     // 1 byte; 0 = no, 1 = yes 

        /// <summary>
        /// Aux carrier modules take 4-code slots: gas type at 0x80, 0x84 and 0x88, column position
        /// at +1 and back-pressure mode at +2. The column-position value lists differ by channel:
        /// channel 1 accepts 0 to 5, channels 2 and 3 accept 0 to 2.
        /// </summary>
        Config_AuxCarrierGasType2 = 0x84,        // 1 byte; 0 = help, 1 = N2, 2 = H2, 3 = ultra-pure N2
        Config_AuxCarrierColumnPos2 = 0x85,                      // 1 byte; 0 = No col, 1 = EIO2, 2 = CC1
        Config_AuxCarrierBackPressMode2 = 0x86,                     // 1 byte; 0 = no, 1 = yes 

        Config_AuxCarrierGasType3 = 0x88,        // 1 byte; 0 = help, 1 = N2, 2 = H2, 3 = ultra-pure N2
        Config_AuxCarrierColumnPos3 = 0x89,                      // 1 byte; 0 = No col, 1 = EIO3, 2 = CC2
        Config_AuxCarrierBackPressMode3 = 0x8A,                     // 1 byte; 0 = no, 1 = yes   


        Config_HardwareConfig = 0x90, //Pid, Detector, I/O, HMI boards configuration, 32 bytes. SN required
        Config_HardwareConfigEnl = 0xA0, // Pid, Detector, I/O, HMI boards configuration, 32 bytes.

        //----[Column and Evaluation] Tags for Column and Evaluation  setting 
        //long-16 characters, r/w				
        //-------------------Column Identification Settings---------------|					
        Column_NominalID = 0x01,	// word; Nominal Diameter, unit: um; 				
        Column_MeasuredID = 0x03,	// word; Measured Diameter, unit: um; 				
        Column_FilmThickness = 0x04,// word; Film Thickness, unit: um; 				
        Column_Length = 0x006,		// word; Length, unit: m; 				
        Column_PreColumnPresent = 0x08, // byte; Pre Column Present, unit: none; value: 0- not present, 1- present, 
        Column_PostColumnPresent = 0x09,  // byte; Post Column Present (min Gc level 06.06), unit: none; value: 0- n.present, 1-present
        Column_PreColumnLength = 0x0A, // word; Pre-column Length, unit: cm;
        Column_PostColumnLength = 0x0C, // word; Post-column Length, unit: cm;
        Column_PreColumnNominalID = 0x0e, // word; Pre-column Nominal ID, unit: um;
        Column_PostColumnNominalID = 0x10, // word; Post-column Nominal ID, unit: um;

        //-------------------QC - Leak Check Settings---------------|					
        Column_LeakCheckPressureSet = 0x18,		// word; Leak Check Pressure Setpoint, unit: kPa;
        Column_LeakCheckAllowedPressureDrop = 0x1a,	// word; Leak Check Allowed pressure Drop, unit: kPa;
        Column_LeakCheckTimeout = 0x1c,		// word; Leak Check Timeout, unit: min;
                                            //-------------------QC - CEV Settings---------------|					
        Column_ColumnEvalMeasuredFlow = 0x20,		// word; Column Eval Measured Flow, unit: ml/min; 
        Column_CEV_ACT_PRESS = 0x22,		// word; Column Eval Actual Pressure, unit: kPa;
        Column_CEV_K_CALC = 0x23,		// byte; Column Eval Calculate KVALUE result; 
                                        // The column can be installed for back flushed injection and used to perform K-Value
                                        // measurement.  There is no combination of Eject and Back Flush in the same column setup.  
                                        //The column is check for proper operation with flows through the fixture "in forward direction"  
                                        //For SSL/PTV the Backflush device will be controlled from the method for a correct calculation

        //-------------------QC - Leak Check Control---------------|	
        Column_ColumnEvalLeakCheckCtrl = 0x24, // byte; Leak Check control, unit: bool; value: 0 - False, 1 - True;  
        Column_ColumnEvalLeakCheckStatus = 0x25, // byte; Leak Check Status, unit: bool; value: 0 - False, 1 - True;  

        Column_Description = 0x2a,		// 16 char; description, string of 16 characters				

        //----[Aux Temperature ] Tags for auxiliary temperature control		
        AuxTempMethod_Line1_TemperatureSet = 0x01, // 2 bytes; unit: Deg. C; Range: 0.00 to 400.00
        AuxTempMethod_Line1_TemperatureOn = 0x02, // 1 byte; 0 = off, 1 = on
        AuxTempMethod_Line2_TemperatureSet = 0x11, // 2 bytes; unit: Deg. C; Range: 0.00 to 400.00
        AuxTempMethod_Line2_TemperatureOn = 0x12, // 1 byte; 0 = off, 1 = on
        AuxTempMethod_Valve1_InitialOn = 0x20, // 1 byte; unit: 0=off, 1=on.
        AuxTempMethod_Valve2_InitialOn = 0x21, // 1 byte; unit: 0=off, 1=on.
        AuxTempMethod_Valve3_InitialOn = 0x22, // 1 byte; unit: 0=off, 1=on.
        AuxTempMethod_Valve4_InitialOn = 0x23, // 1 byte; unit: 0=off, 1=on.
        AuxTempMethod_Valve5_InitialOn = 0x24, // 1 byte; unit: 0=off, 1=on.
        AuxTempMethod_Valve6_InitialOn = 0x25, // 1 byte; unit: 0=off, 1=on.
        AuxTempMethod_Valve7_InitialOn = 0x26, // 1 byte; unit: 0=off, 1=on.
        AuxTempMethod_Valve8_InitialOn = 0x27, // 1 byte; unit: 0=off, 1=on.


        //----[Carrier Method setting]------  Tags for Carrier Flow Module Programming
        AuxCarrierMethod_Chan1_PressureSet = 0x04, // 4 bytes; unit: 0.001 kPa; Range: 0.0 to 999.999 kPa							
        /// <summary>
        /// Aux carrier method channels are 0x50 apart: pressure set/on at 0x04/0x05, 0x54/0x55 and
        /// 0xA4/0xA5. At 0.001 kPa per count, 250.5 kPa is 250500. The top of the range, 999.999
        /// kPa, is 999999, which needs more than 2 bytes.
        /// </summary>
        AuxCarrierMethod_Chan1_PressureOn = 0x05, // 1 byte; 0 = off, 1 = on							
        /// <summary>
        /// At 0.01 ml/min per count, 200.00 ml/min is 20000, which fits the 2-byte width (at most
        /// 65535).
        /// </summary>
        AuxCarrierMethod_Chan1_ColumnFlowSet = 0x0e, // 2 bytes; unit: 0.01 ml/min; Range: 0.00 to 200.00 ml/min		
        AuxCarrierMethod_Chan1_ColumnFlowOn = 0x0f, // 1 byte; 0 = off, 1 = on									
        AuxCarrierMethod_Chan1_CarrierMode = 0x10, // 1 byte; 0 = constant flow, 1 = constant pressure
        AuxCarrierMethod_Chan1_VacuumCompOn = 0x11, // 1 byte; 0 = No, 1 = Yes

        //-- Flow program: Initial condition-------
        AuxCarrierMethod_Chan1_InitialTime = 0x2c, // 4 bytes; unit: minutes; Range: 0.00 to 999.99 minutes      

        //-- Carrier flow program: Ramps -------
        AuxCarrierMethod_Chan1_NumberRamps = 0x2d, // 1 byte; unit: none; Range: 0 to 9 

        /// <summary>
        /// Same 8-code ramp slots as the inlet carrier program: ramp n rate is 0x30 + 8n, value +1,
        /// hold time +2. Only channel 1 has ramp tags.
        /// </summary>
        AuxCarrierMethod_Chan1_RampRate00 = 0x30, // 4 bytes; unit: ml/min/min; Range: 0.01 to 655,000 ml/min/min 
        AuxCarrierMethod_Chan1_RampValue00 = 0x31, // 2 bytes; unit: ml/min; Range: 0.00 to 999.99 ml/min	
        AuxCarrierMethod_Chan1_RampHoldTime00 = 0x32, // 4 bytes; unit: minutes; Range: 0.00 to 999.99 minutes

        AuxCarrierMethod_Chan1_RampRate01 = 0x38, // 4 bytes; unit: ml/min/min; Range: 0.01 to 655,000 ml/min/min 
        AuxCarrierMethod_Chan1_RampValue01 = 0x39, // 2 bytes; unit: ml/min; Range: 0.00 to 999.99 ml/min	
        AuxCarrierMethod_Chan1_RampHoldTime01 = 0x3a, // 4 bytes; unit: minutes; Range: 0.00 to 999.99 minutes

        AuxCarrierMethod_Chan1_RampRate02 = 0x40, // 4 bytes; unit: ml/min/min; Range: 0.01 to 655,000 ml/min/min 
        AuxCarrierMethod_Chan1_RampValue02 = 0x41, // 2 bytes; unit: ml/min; Range: 0.00 to 999.99 ml/min	
        AuxCarrierMethod_Chan1_RampHoldTime02 = 0x42, // 4 bytes; unit: minutes; Range: 0.00 to 999.99 minutes

        //---------------- CHANNEL 2  -------------
        AuxCarrierMethod_Chan2_PressureSet = 0x54, // 4 bytes; unit: 0.001 kPa; Range: 0.0 to 999.999 kPa
        AuxCarrierMethod_Chan2_PressureOn = 0x55, // 1 byte; 0 = off, 1 = on


        //---------------- CHANNEL 3  -------------
        AuxCarrierMethod_Chan3_PressureSet = 0xa4,	 //4 bytes; unit: 0.001 kPa; Range: 0.0 to 999.999 kPa        
        /// <summary>
        /// Unlike 0x05 on channel 1 and 0x55 on channel 2, 0xA5 on channel 3 is not an on/off flag.
        /// It takes 0, 1 or 2, so code that handles it as a boolean cannot select value 2.
        /// </summary>
        AuxCarrierMethod_Chan3_PressureCtrl = 0xa5,	 //1 byte; 0: Monitor, 1: Control (see SubDeviceType for mode), 2:Control (Specialty mode)


        //-------Auxiliary carriers - columns "Config", Include2 carrier modules --------		
        //[Array Module)-----------Channel 1 	--------
        AuxCarrierColumn_Chan1_NominalID = 0x01,	// word; Nominal Diameter, unit: um; 	
        /// <summary>
        /// AuxCarrierColumn_Chan1 codes equal the Column_ codes one for one, including the
        /// description at 0x2a. Channel 2 is Chan1 + 0x30 and channel 3 is Chan1 + 0x60; for
        /// example, the descriptions are at 0x2a, 0x5a and 0x8a.
        /// </summary>
        AuxCarrierColumn_Chan1_MeasuredID = 0x03,	// word; Measured Diameter, unit: um; 	
        AuxCarrierColumn_Chan1_FilmThickness = 0x04,// word; Film Thickness, unit: um; 	
        AuxCarrierColumn_Chan1_Length = 0x06,		// word; Length, unit: m; 	
        AuxCarrierColumn_Chan1_PreColumnPresent = 0x08,  // byte; Pre Column Present, unit: none; value: 0- not present, 1- present, 
        AuxCarrierColumn_Chan1_PostColumnPresent = 0x09,  // byte; Post Column Present (min Gc level 06.06), unit: none; value: 0- n.present, 1-present
        AuxCarrierColumn_Chan1_PreColumnLength = 0x0a,  // word; Pre-column Length, unit: cm;
        AuxCarrierColumn_Chan1_PostColumnLength = 0x0c, // word; Post-column Length, unit: cm;
        AuxCarrierColumn_Chan1_PreColumnNominalID = 0x0e, // word; Pre-column Nominal ID, unit: um;
        AuxCarrierColumn_Chan1_PostColumnNominalID = 0x10, // word; Post-column Nominal ID, unit: um;
        AuxCarrierColumn_Chan1_Description = 0x2a, // 16char; description, string of 16 characters

        //-----------Channel 2 	--------
        AuxCarrierColumn_Chan2_NominalID = 0x31,	// word; Nominal Diameter, unit: um; 
        AuxCarrierColumn_Chan2_MeasuredID = 0x33,	// word; Measured Diameter, unit: um; 
        AuxCarrierColumn_Chan2_FilmThickness = 0x34,	// word; Film Thickness, unit: um; 
        AuxCarrierColumn_Chan2_Length = 0x36,	// word; Length, unit: m; 
        AuxCarrierColumn_Chan2_PreColumnPresent = 0x38, // byte; Pre Column Present, unit: none; value: 0- not present, 1- present,						
        AuxCarrierColumn_Chan2_PostColumnPresent = 0x39, // byte; Post Column Present (min Gc level 06.06), unit: none; value: 0- n.present, 1-present						
        AuxCarrierColumn_Chan2_PreColumnLength = 0x3a, // word; Pre-column Length, unit: cm;
        AuxCarrierColumn_Chan2_PostColumnLength = 0x3c, // word; Post-column Length, unit: cm;
        AuxCarrierColumn_Chan2_PreColumnNominalID = 0x3e, // word; Pre-column Nominal ID, unit: um;
        AuxCarrierColumn_Chan2_PostColumnNominalID = 0x40, // word; Post-column Nominal ID, unit: um;
        AuxCarrierColumn_Chan2_Description = 0x5a, // 16char; description, string of 16 characters

        //-----------Channel 3 	--------										
        //Column Identification: array offset# 128 																																								
        // Read/Write
        AuxCarrierColumn_Chan3_NominalID = 0x61,	// word; Nominal Diameter, unit: um; 
        AuxCarrierColumn_Chan3_MeasuredID = 0x63,	// word; Measured Diameter, unit: um; 
        AuxCarrierColumn_Chan3_FilmThickness = 0x64,	// word; Film Thickness, unit: um; 
        AuxCarrierColumn_Chan3_Length = 0x66,	// word; Length, unit: m; 
        AuxCarrierColumn_Chan3_PreColumnPresent = 0x68,  // byte; Pre Column Present, unit: none; value: 0- not present, 1- present,						
        AuxCarrierColumn_Chan3_PostColumnPresent = 0x69,  // byte; Post Column Present (min Gc level 06.06), unit: none; value: 0- n.present, 1-present						
        AuxCarrierColumn_Chan3_PreColumnLength = 0x6a,  // word; Pre-column Length, unit: cm;
        AuxCarrierColumn_Chan3_PostColumnLength = 0x6c,  // word; Post-column Length, unit: cm;
        AuxCarrierColumn_Chan3_PreColumnNominalID = 0x6e,  // word; Pre-column Nominal ID, unit: um;
        AuxCarrierColumn_Chan3_PostColumnNominalID = 0x70,  // word; Post-column Nominal ID, unit: um;
        AuxCarrierColumn_Chan3_Description = 0x8a, // 16char; description, string of 16 characters


    }


}
