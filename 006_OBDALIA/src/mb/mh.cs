/*
 * Turns one UTF-8 byte table into 496 text values on demand, with one public accessor per cache
 * slot. Each accessor reads ajo at its own index. If that slot is still null, it passes the same
 * index, a byte offset and a byte count to ajp, which decodes that slice of ajn, stores the text
 * back in the slot and returns it. Both static arrays are shared by all callers and must be
 * assigned before the first accessor runs. Slots 0 to 354 read slices that sit back to back from
 * byte 0 to byte 6691. Slots 355 to 495 read a zero-length slice at 6691.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace mb
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] internal partial class mh
    {
        /// <summary>
        /// Source bytes for every decode, read by ajp as UTF-8. The table has no length prefixes or
        /// separators; the offsets and counts live in the accessors. The slices for slots 0 to 354
        /// tile the table from byte 0 up to 6691 with no gaps or overlaps. The zero-count slices
        /// from slot 355 on point at 6691, so the table must hold at least 6691 bytes. Assigning a
        /// new table does not refresh slots already cached: they keep their old text until they are
        /// set back to null.
        /// </summary>
        internal static byte[] ajn;
        /// <summary>
        /// Per-index cache of decoded texts, with null meaning "not decoded yet". It needs at least
        /// 496 slots (indices 0 to 495) or the highest accessors throw IndexOutOfRangeException.
        /// Like the byte table, it must be assigned before any accessor is called. Clearing a slot
        /// back to null just makes the next call decode it again.
        /// </summary>
        internal static string[] ajo;
        /// <summary>
        /// Decodes count bytes of ajn starting at offset, writes the text into ajo[index] and
        /// returns it, so callers reach this only on a cache miss. Encoding.UTF8 replaces invalid
        /// or truncated byte sequences with U+FFFD instead of throwing. A slice boundary that falls
        /// inside a multi-byte character therefore gives altered text with no error. If ajn is
        /// null, or offset plus count runs past its end, GetString throws before the slot is
        /// written. The slot then stays null and the next call tries the decode again.
        /// </summary>
        private static string ajp(int index, int offset, int count) { string value = Encoding.UTF8.GetString(ajn, offset, count); ajo[index] = value; return value; }
        /// <summary>
        /// Slot 0 reads the first 18 bytes, offsets 0 to 17. The next slice starts at 18 because
        /// the slices are packed in slot order. On the first call ajo[0] is null, so ajp decodes
        /// and stores the text; later calls return the stored string without reading ajn.
        /// </summary>
        public static string A()
        {
            return ajo[0] ?? ajp(0, 0, 18);
        }

        /// <summary>
        /// A and a are separate members because C# names are case sensitive. This one uses slot 1
        /// and starts at 18, where slot 0's 18 bytes end, so it covers bytes 18 to 24.
        /// </summary>
        public static string a()
        {
            return ajo[1] ?? ajp(1, 18, 7);
        }

        /// <summary>
        /// Offset 25 is 18 + 7, the end of slot 1. If any earlier count changes, every later offset
        /// must shift by the same amount, or the slices will overlap or leave gaps.
        /// </summary>
        public static string B()
        {
            return ajo[2] ?? ajp(2, 25, 7);
        }

        /// <summary>
        /// Covers 11 bytes, 32 to 42, so the next slice begins at byte 43.
        /// </summary>
        public static string b()
        {
            return ajo[3] ?? ajp(3, 32, 11);
        }

        /// <summary>
        /// A count of 0 at offset 43 decodes to an empty string. That result is not null, so it is
        /// cached, and later calls stop at the ?? without calling ajp; slot 4 decodes again only if
        /// it is reset.
        /// </summary>
        public static string C()
        {
            return ajo[4] ?? ajp(4, 43, 0);
        }

        /// <summary>
        /// Starts at the same offset 43 as slot 4. Because slot 4 has zero length the two do not
        /// overlap, and this slice covers bytes 43 to 50.
        /// </summary>
        public static string c()
        {
            return ajo[5] ?? ajp(5, 43, 8);
        }

        /// <summary>
        /// Covers bytes 51 to 71, 21 in all. The count is in bytes, so the string can have fewer
        /// than 21 characters when the slice holds multi-byte UTF-8 sequences.
        /// </summary>
        public static string D()
        {
            return ajo[6] ?? ajp(6, 51, 21);
        }

        public static string d()
        {
            // Covers bytes 72 to 87. A hit and a miss differ only in whether ajp runs. On a hit
            // the returned reference is the one the first call stored.
            return ajo[7] ?? ajp(7, 72, 16);
        }

        public static string E()
        {
            return ajo[8] ?? ajp(8, 88, 12);
        }

        public static string e()
        {
            return ajo[9] ?? ajp(9, 100, 14);
        }

        public static string F()
        {
            return ajo[10] ?? ajp(10, 114, 16);
        }

        public static string f()
        {
            return ajo[11] ?? ajp(11, 130, 8);
        }

        /// <summary>
        /// Three bytes at 138. The slice ends at 141, where slot 13 begins.
        /// </summary>
        public static string G()
        {
            return ajo[12] ?? ajp(12, 138, 3);
        }

        public static string g()
        {
            return ajo[13] ?? ajp(13, 141, 10);
        }

        public static string H()
        {
            return ajo[14] ?? ajp(14, 151, 11);
        }

        public static string h()
        {
            // Two threads making a first call together can each decode bytes 162 to 175 and each
            // write slot 15. Both texts are equal while ajn is unchanged, so whichever write lands
            // last does not change what callers see.
            return ajo[15] ?? ajp(15, 162, 14);
        }

        public static string I()
        {
            return ajo[16] ?? ajp(16, 176, 12);
        }

        public static string i()
        {
            return ajo[17] ?? ajp(17, 188, 12);
        }

        public static string J()
        {
            return ajo[18] ?? ajp(18, 200, 12);
        }

        public static string j()
        {
            return ajo[19] ?? ajp(19, 212, 7);
        }

        public static string K()
        {
            return ajo[20] ?? ajp(20, 219, 14);
        }

        /// <summary>
        /// Covers 28 bytes, 233 to 260. The next slice starts at 261, which is 233 + 28.
        /// </summary>
        public static string k()
        {
            return ajo[21] ?? ajp(21, 233, 28);
        }

        public static string L()
        {
            return ajo[22] ?? ajp(22, 261, 8);
        }

        public static string l()
        {
            return ajo[23] ?? ajp(23, 269, 27);
        }

        public static string M()
        {
            return ajo[24] ?? ajp(24, 296, 9);
        }

        public static string m()
        {
            return ajo[25] ?? ajp(25, 305, 8);
        }

        /// <summary>
        /// Slots 26 and 27 both use a count of 31: this one covers bytes 313 to 343, the next 344
        /// to 374. Equal counts say nothing about equal texts, since each reads its own bytes.
        /// </summary>
        public static string N()
        {
            return ajo[26] ?? ajp(26, 313, 31);
        }

        /// <summary>
        /// Starts at 344, which is 313 + 31, the end of slot 26.
        /// </summary>
        public static string n()
        {
            return ajo[27] ?? ajp(27, 344, 31);
        }

        public static string O()
        {
            return ajo[28] ?? ajp(28, 375, 15);
        }

        public static string o()
        {
            return ajo[29] ?? ajp(29, 390, 18);
        }

        public static string P()
        {
            return ajo[30] ?? ajp(30, 408, 16);
        }

        public static string p()
        {
            return ajo[31] ?? ajp(31, 424, 15);
        }

        public static string Q()
        {
            return ajo[32] ?? ajp(32, 439, 12);
        }

        public static string q()
        {
            return ajo[33] ?? ajp(33, 451, 7);
        }

        public static string R()
        {
            return ajo[34] ?? ajp(34, 458, 20);
        }

        public static string r()
        {
            return ajo[35] ?? ajp(35, 478, 14);
        }

        public static string S()
        {
            return ajo[36] ?? ajp(36, 492, 17);
        }

        public static string s()
        {
            return ajo[37] ?? ajp(37, 509, 19);
        }

        public static string T()
        {
            return ajo[38] ?? ajp(38, 528, 3);
        }

        public static string t()
        {
            return ajo[39] ?? ajp(39, 531, 7);
        }

        public static string U()
        {
            return ajo[40] ?? ajp(40, 538, 8);
        }

        public static string u()
        {
            return ajo[41] ?? ajp(41, 546, 35);
        }

        public static string V()
        {
            return ajo[42] ?? ajp(42, 581, 3);
        }

        /// <summary>
        /// 59 bytes at 584 run through byte 642, so slot 44 starts at 643.
        /// </summary>
        public static string v()
        {
            return ajo[43] ?? ajp(43, 584, 59);
        }

        public static string W()
        {
            return ajo[44] ?? ajp(44, 643, 32);
        }

        public static string w()
        {
            return ajo[45] ?? ajp(45, 675, 12);
        }

        public static string X()
        {
            return ajo[46] ?? ajp(46, 687, 8);
        }

        /// <summary>
        /// A count of 1 yields exactly one character. A byte below 0x80 decodes to itself; any
        /// other lone byte is not a complete UTF-8 sequence and comes back as U+FFFD.
        /// </summary>
        public static string x()
        {
            return ajo[47] ?? ajp(47, 695, 1);
        }

        public static string Y()
        {
            return ajo[48] ?? ajp(48, 696, 8);
        }

        public static string y()
        {
            return ajo[49] ?? ajp(49, 704, 15);
        }

        public static string Z()
        {
            return ajo[50] ?? ajp(50, 719, 15);
        }

        /// <summary>
        /// Slot 51 is the single byte at 734.
        /// </summary>
        public static string z()
        {
            return ajo[51] ?? ajp(51, 734, 1);
        }

        /// <summary>
        /// Slot 52 is the single byte at 735, right after slot 51's. Because the two are decoded
        /// separately, a two-byte character split across them would come out as two U+FFFD
        /// characters, not one real character.
        /// </summary>
        public static string aA()
        {
            return ajo[52] ?? ajp(52, 735, 1);
        }

        public static string aa()
        {
            return ajo[53] ?? ajp(53, 736, 19);
        }

        public static string aB()
        {
            return ajo[54] ?? ajp(54, 755, 19);
        }

        public static string ab()
        {
            return ajo[55] ?? ajp(55, 774, 17);
        }

        public static string aC()
        {
            return ajo[56] ?? ajp(56, 791, 13);
        }

        public static string ac()
        {
            return ajo[57] ?? ajp(57, 804, 13);
        }

        public static string aD()
        {
            return ajo[58] ?? ajp(58, 817, 11);
        }

        public static string ad()
        {
            return ajo[59] ?? ajp(59, 828, 18);
        }

        public static string aE()
        {
            return ajo[60] ?? ajp(60, 846, 9);
        }

        public static string ae()
        {
            return ajo[61] ?? ajp(61, 855, 12);
        }

        public static string aF()
        {
            return ajo[62] ?? ajp(62, 867, 10);
        }

        /// <summary>
        /// Single byte at 877, between slot 62's 10 bytes ending at 876 and slot 64's 12 bytes from
        /// 878.
        /// </summary>
        public static string af()
        {
            return ajo[63] ?? ajp(63, 877, 1);
        }

        public static string aG()
        {
            return ajo[64] ?? ajp(64, 878, 12);
        }

        public static string ag()
        {
            return ajo[65] ?? ajp(65, 890, 7);
        }

        public static string aH()
        {
            return ajo[66] ?? ajp(66, 897, 21);
        }

        public static string ah()
        {
            return ajo[67] ?? ajp(67, 918, 19);
        }

        public static string aI()
        {
            return ajo[68] ?? ajp(68, 937, 30);
        }

        public static string ai()
        {
            return ajo[69] ?? ajp(69, 967, 19);
        }

        public static string aJ()
        {
            return ajo[70] ?? ajp(70, 986, 33);
        }

        public static string aj()
        {
            return ajo[71] ?? ajp(71, 1019, 22);
        }

        public static string aK()
        {
            return ajo[72] ?? ajp(72, 1041, 27);
        }

        public static string ak()
        {
            return ajo[73] ?? ajp(73, 1068, 26);
        }

        public static string aL()
        {
            return ajo[74] ?? ajp(74, 1094, 23);
        }

        public static string al()
        {
            return ajo[75] ?? ajp(75, 1117, 21);
        }

        public static string aM()
        {
            return ajo[76] ?? ajp(76, 1138, 11);
        }

        /// <summary>
        /// 45 bytes at 1149 end at 1193, so slot 78 starts at 1194.
        /// </summary>
        public static string am()
        {
            return ajo[77] ?? ajp(77, 1149, 45);
        }

        public static string aN()
        {
            return ajo[78] ?? ajp(78, 1194, 28);
        }

        /// <summary>
        /// 55 bytes at 1222 end at 1276. The next slot starts at 1277 with 75 bytes.
        /// </summary>
        public static string an()
        {
            return ajo[79] ?? ajp(79, 1222, 55);
        }

        /// <summary>
        /// 75 bytes at 1277. Together with slot 81's 98 bytes, slots 80 and 81 cover 1277 to 1449,
        /// 173 bytes.
        /// </summary>
        public static string aO()
        {
            return ajo[80] ?? ajp(80, 1277, 75);
        }

        /// <summary>
        /// 98 bytes at 1352, the second longest slice after slot 273's 100. It ends at 1449 and
        /// slot 82 starts at 1450.
        /// </summary>
        public static string ao()
        {
            return ajo[81] ?? ajp(81, 1352, 98);
        }

        public static string aP()
        {
            return ajo[82] ?? ajp(82, 1450, 22);
        }

        /// <summary>
        /// One byte at 1472, between slot 82 (22 bytes from 1450) and slot 84 (20 bytes from 1473).
        /// </summary>
        public static string ap()
        {
            return ajo[83] ?? ajp(83, 1472, 1);
        }

        public static string aQ()
        {
            return ajo[84] ?? ajp(84, 1473, 20);
        }

        /// <summary>
        /// Two bytes at 1493 and 1494. They decode to either one two-byte character or two one-byte
        /// characters, and any byte that fits neither pattern becomes U+FFFD.
        /// </summary>
        public static string aq()
        {
            return ajo[85] ?? ajp(85, 1493, 2);
        }

        public static string aR()
        {
            return ajo[86] ?? ajp(86, 1495, 51);
        }

        public static string ar()
        {
            return ajo[87] ?? ajp(87, 1546, 3);
        }

        public static string aS()
        {
            return ajo[88] ?? ajp(88, 1549, 20);
        }

        public static string @as()
        {
            return ajo[89] ?? ajp(89, 1569, 62);
        }

        public static string aT()
        {
            return ajo[90] ?? ajp(90, 1631, 58);
        }

        public static string at()
        {
            return ajo[91] ?? ajp(91, 1689, 21);
        }

        public static string aU()
        {
            return ajo[92] ?? ajp(92, 1710, 55);
        }

        public static string au()
        {
            return ajo[93] ?? ajp(93, 1765, 8);
        }

        public static string aV()
        {
            return ajo[94] ?? ajp(94, 1773, 51);
        }

        public static string av()
        {
            return ajo[95] ?? ajp(95, 1824, 11);
        }

        public static string aW()
        {
            return ajo[96] ?? ajp(96, 1835, 17);
        }

        public static string aw()
        {
            return ajo[97] ?? ajp(97, 1852, 15);
        }

        public static string aX()
        {
            return ajo[98] ?? ajp(98, 1867, 18);
        }

        public static string ax()
        {
            return ajo[99] ?? ajp(99, 1885, 36);
        }

        public static string aY()
        {
            return ajo[100] ?? ajp(100, 1921, 15);
        }

        public static string ay()
        {
            return ajo[101] ?? ajp(101, 1936, 8);
        }

        /// <summary>
        /// 64 bytes at 1944 end at 2007, and slot 103 starts at 2008.
        /// </summary>
        public static string aZ()
        {
            return ajo[102] ?? ajp(102, 1944, 64);
        }

        public static string az()
        {
            return ajo[103] ?? ajp(103, 2008, 58);
        }

        public static string BA()
        {
            return ajo[104] ?? ajp(104, 2066, 6);
        }

        public static string Ba()
        {
            return ajo[105] ?? ajp(105, 2072, 20);
        }

        public static string BB()
        {
            return ajo[106] ?? ajp(106, 2092, 40);
        }

        /// <summary>
        /// 59 bytes at 2132, ending at 2190.
        /// </summary>
        public static string Bb()
        {
            return ajo[107] ?? ajp(107, 2132, 59);
        }

        public static string BC()
        {
            return ajo[108] ?? ajp(108, 2191, 14);
        }

        public static string Bc()
        {
            return ajo[109] ?? ajp(109, 2205, 9);
        }

        public static string BD()
        {
            return ajo[110] ?? ajp(110, 2214, 16);
        }

        public static string Bd()
        {
            return ajo[111] ?? ajp(111, 2230, 12);
        }

        public static string BE()
        {
            return ajo[112] ?? ajp(112, 2242, 7);
        }

        public static string Be()
        {
            return ajo[113] ?? ajp(113, 2249, 21);
        }

        public static string BF()
        {
            return ajo[114] ?? ajp(114, 2270, 30);
        }

        public static string Bf()
        {
            return ajo[115] ?? ajp(115, 2300, 33);
        }

        public static string BG()
        {
            return ajo[116] ?? ajp(116, 2333, 27);
        }

        public static string Bg()
        {
            return ajo[117] ?? ajp(117, 2360, 26);
        }

        public static string BH()
        {
            return ajo[118] ?? ajp(118, 2386, 23);
        }

        public static string Bh()
        {
            return ajo[119] ?? ajp(119, 2409, 28);
        }

        public static string BI()
        {
            return ajo[120] ?? ajp(120, 2437, 39);
        }

        public static string Bi()
        {
            return ajo[121] ?? ajp(121, 2476, 14);
        }

        /// <summary>
        /// 74 bytes at 2490 run to 2563. Slot 123 starts at 2564, which is 2490 + 74.
        /// </summary>
        public static string BJ()
        {
            return ajo[122] ?? ajp(122, 2490, 74);
        }

        public static string Bj()
        {
            return ajo[123] ?? ajp(123, 2564, 28);
        }

        public static string BK()
        {
            return ajo[124] ?? ajp(124, 2592, 26);
        }

        public static string Bk()
        {
            return ajo[125] ?? ajp(125, 2618, 29);
        }

        public static string BL()
        {
            return ajo[126] ?? ajp(126, 2647, 5);
        }

        /// <summary>
        /// Single byte at 2652, wedged between slot 126's five bytes ending at 2651 and slot 128's
        /// slice at 2653.
        /// </summary>
        public static string Bl()
        {
            return ajo[127] ?? ajp(127, 2652, 1);
        }

        public static string BM()
        {
            return ajo[128] ?? ajp(128, 2653, 18);
        }

        public static string Bm()
        {
            return ajo[129] ?? ajp(129, 2671, 22);
        }

        public static string BN()
        {
            return ajo[130] ?? ajp(130, 2693, 34);
        }

        public static string Bn()
        {
            // Two bytes at 2727 and 2728; slot 132 picks up at 2729.
            return ajo[131] ?? ajp(131, 2727, 2);
        }

        public static string BO()
        {
            return ajo[132] ?? ajp(132, 2729, 12);
        }

        public static string Bo()
        {
            return ajo[133] ?? ajp(133, 2741, 12);
        }

        public static string BP()
        {
            return ajo[134] ?? ajp(134, 2753, 16);
        }

        public static string Bp()
        {
            return ajo[135] ?? ajp(135, 2769, 35);
        }

        public static string BQ()
        {
            return ajo[136] ?? ajp(136, 2804, 3);
        }

        public static string Bq()
        {
            return ajo[137] ?? ajp(137, 2807, 14);
        }

        public static string BR()
        {
            return ajo[138] ?? ajp(138, 2821, 23);
        }

        public static string Br()
        {
            return ajo[139] ?? ajp(139, 2844, 15);
        }

        public static string BS()
        {
            return ajo[140] ?? ajp(140, 2859, 12);
        }

        public static string Bs()
        {
            return ajo[141] ?? ajp(141, 2871, 17);
        }

        public static string BT()
        {
            return ajo[142] ?? ajp(142, 2888, 22);
        }

        public static string Bt()
        {
            return ajo[143] ?? ajp(143, 2910, 7);
        }

        public static string BU()
        {
            return ajo[144] ?? ajp(144, 2917, 13);
        }

        public static string Bu()
        {
            return ajo[145] ?? ajp(145, 2930, 11);
        }

        public static string BV()
        {
            return ajo[146] ?? ajp(146, 2941, 13);
        }

        public static string Bv()
        {
            return ajo[147] ?? ajp(147, 2954, 13);
        }

        public static string BW()
        {
            return ajo[148] ?? ajp(148, 2967, 15);
        }

        public static string Bw()
        {
            return ajo[149] ?? ajp(149, 2982, 15);
        }

        public static string BX()
        {
            return ajo[150] ?? ajp(150, 2997, 23);
        }

        public static string Bx()
        {
            return ajo[151] ?? ajp(151, 3020, 21);
        }

        public static string BY()
        {
            return ajo[152] ?? ajp(152, 3041, 19);
        }

        public static string By()
        {
            return ajo[153] ?? ajp(153, 3060, 12);
        }

        public static string BZ()
        {
            return ajo[154] ?? ajp(154, 3072, 7);
        }

        public static string Bz()
        {
            return ajo[155] ?? ajp(155, 3079, 10);
        }

        public static string bA()
        {
            return ajo[156] ?? ajp(156, 3089, 29);
        }

        public static string ba()
        {
            return ajo[157] ?? ajp(157, 3118, 28);
        }

        /// <summary>
        /// Single byte at 3146, right after slot 157's 28 bytes from 3118.
        /// </summary>
        public static string bB()
        {
            return ajo[158] ?? ajp(158, 3146, 1);
        }

        public static string bb()
        {
            return ajo[159] ?? ajp(159, 3147, 17);
        }

        public static string bC()
        {
            return ajo[160] ?? ajp(160, 3164, 10);
        }

        public static string bc()
        {
            return ajo[161] ?? ajp(161, 3174, 17);
        }

        public static string bD()
        {
            return ajo[162] ?? ajp(162, 3191, 12);
        }

        public static string bd()
        {
            return ajo[163] ?? ajp(163, 3203, 19);
        }

        public static string bE()
        {
            return ajo[164] ?? ajp(164, 3222, 14);
        }

        public static string be()
        {
            return ajo[165] ?? ajp(165, 3236, 16);
        }

        public static string bF()
        {
            return ajo[166] ?? ajp(166, 3252, 23);
        }

        public static string bf()
        {
            return ajo[167] ?? ajp(167, 3275, 18);
        }

        public static string bG()
        {
            return ajo[168] ?? ajp(168, 3293, 25);
        }

        /// <summary>
        /// 65 bytes at 3318 end at 3382, so slot 170 starts at 3383.
        /// </summary>
        public static string bg()
        {
            return ajo[169] ?? ajp(169, 3318, 65);
        }

        public static string bH()
        {
            return ajo[170] ?? ajp(170, 3383, 19);
        }

        public static string bh()
        {
            return ajo[171] ?? ajp(171, 3402, 13);
        }

        public static string bI()
        {
            return ajo[172] ?? ajp(172, 3415, 1);
        }

        /// <summary>
        /// Four bytes at 3416. If they form a single four-byte UTF-8 sequence, the result is a
        /// surrogate pair, so the string's Length is 2.
        /// </summary>
        public static string bi()
        {
            return ajo[173] ?? ajp(173, 3416, 4);
        }

        /// <summary>
        /// Two bytes at 3420 and 3421, between slot 173's four bytes and slot 175's five.
        /// </summary>
        public static string bJ()
        {
            return ajo[174] ?? ajp(174, 3420, 2);
        }

        /// <summary>
        /// Five bytes at 3422 to 3426; slot 176 starts at 3427.
        /// </summary>
        public static string bj()
        {
            return ajo[175] ?? ajp(175, 3422, 5);
        }

        public static string bK()
        {
            return ajo[176] ?? ajp(176, 3427, 30);
        }

        public static string bk()
        {
            return ajo[177] ?? ajp(177, 3457, 7);
        }

        public static string bL()
        {
            return ajo[178] ?? ajp(178, 3464, 6);
        }

        public static string bl()
        {
            return ajo[179] ?? ajp(179, 3470, 2);
        }

        public static string bM()
        {
            return ajo[180] ?? ajp(180, 3472, 15);
        }

        public static string bm()
        {
            return ajo[181] ?? ajp(181, 3487, 19);
        }

        public static string bN()
        {
            return ajo[182] ?? ajp(182, 3506, 19);
        }

        public static string bn()
        {
            return ajo[183] ?? ajp(183, 3525, 16);
        }

        public static string bO()
        {
            return ajo[184] ?? ajp(184, 3541, 10);
        }

        public static string bo()
        {
            return ajo[185] ?? ajp(185, 3551, 8);
        }

        public static string bP()
        {
            return ajo[186] ?? ajp(186, 3559, 13);
        }

        public static string bp()
        {
            return ajo[187] ?? ajp(187, 3572, 9);
        }

        /// <summary>
        /// Single byte at 3581, so slot 189 begins at 3582.
        /// </summary>
        public static string bQ()
        {
            return ajo[188] ?? ajp(188, 3581, 1);
        }

        public static string bq()
        {
            return ajo[189] ?? ajp(189, 3582, 17);
        }

        public static string bR()
        {
            return ajo[190] ?? ajp(190, 3599, 17);
        }

        public static string br()
        {
            return ajo[191] ?? ajp(191, 3616, 15);
        }

        public static string bS()
        {
            return ajo[192] ?? ajp(192, 3631, 16);
        }

        /// <summary>
        /// Four bytes at 3647 to 3650; the decoded length depends on the byte values and can be
        /// anywhere from 1 to 4 characters.
        /// </summary>
        public static string bs()
        {
            return ajo[193] ?? ajp(193, 3647, 4);
        }

        public static string bT()
        {
            return ajo[194] ?? ajp(194, 3651, 14);
        }

        public static string bt()
        {
            return ajo[195] ?? ajp(195, 3665, 35);
        }

        public static string bU()
        {
            return ajo[196] ?? ajp(196, 3700, 28);
        }

        public static string bu()
        {
            return ajo[197] ?? ajp(197, 3728, 34);
        }

        public static string bV()
        {
            return ajo[198] ?? ajp(198, 3762, 33);
        }

        public static string bv()
        {
            return ajo[199] ?? ajp(199, 3795, 14);
        }

        /// <summary>
        /// 56 bytes at 3809 end at 3864, and slot 201 starts at 3865.
        /// </summary>
        public static string bW()
        {
            return ajo[200] ?? ajp(200, 3809, 56);
        }

        public static string bw()
        {
            return ajo[201] ?? ajp(201, 3865, 10);
        }

        public static string bX()
        {
            return ajo[202] ?? ajp(202, 3875, 7);
        }

        public static string bx()
        {
            return ajo[203] ?? ajp(203, 3882, 20);
        }

        public static string bY()
        {
            return ajo[204] ?? ajp(204, 3902, 33);
        }

        public static string by()
        {
            return ajo[205] ?? ajp(205, 3935, 7);
        }

        public static string bZ()
        {
            return ajo[206] ?? ajp(206, 3942, 8);
        }

        public static string bz()
        {
            return ajo[207] ?? ajp(207, 3950, 8);
        }

        public static string CA()
        {
            return ajo[208] ?? ajp(208, 3958, 10);
        }

        public static string Ca()
        {
            return ajo[209] ?? ajp(209, 3968, 12);
        }

        public static string CB()
        {
            return ajo[210] ?? ajp(210, 3980, 6);
        }

        public static string Cb()
        {
            return ajo[211] ?? ajp(211, 3986, 9);
        }

        /// <summary>
        /// Three bytes at 3995 to 3997. That is room for one three-byte character at most, or up to
        /// three one-byte ones.
        /// </summary>
        public static string CC()
        {
            return ajo[212] ?? ajp(212, 3995, 3);
        }

        public static string Cc()
        {
            return ajo[213] ?? ajp(213, 3998, 29);
        }

        public static string CD()
        {
            return ajo[214] ?? ajp(214, 4027, 51);
        }

        public static string Cd()
        {
            return ajo[215] ?? ajp(215, 4078, 15);
        }

        /// <summary>
        /// Two bytes at 4093 and 4094, just ahead of the 67-byte slice at 4095.
        /// </summary>
        public static string CE()
        {
            return ajo[216] ?? ajp(216, 4093, 2);
        }

        /// <summary>
        /// 67 bytes at 4095 end at 4161, so slot 218 starts at 4162.
        /// </summary>
        public static string Ce()
        {
            return ajo[217] ?? ajp(217, 4095, 67);
        }

        public static string CF()
        {
            return ajo[218] ?? ajp(218, 4162, 25);
        }

        public static string Cf()
        {
            return ajo[219] ?? ajp(219, 4187, 30);
        }

        public static string CG()
        {
            return ajo[220] ?? ajp(220, 4217, 7);
        }

        public static string Cg()
        {
            return ajo[221] ?? ajp(221, 4224, 2);
        }

        /// <summary>
        /// 77 bytes at 4226, one of the longest slices, ending at 4302. Slot 223 begins at 4303.
        /// </summary>
        public static string CH()
        {
            return ajo[222] ?? ajp(222, 4226, 77);
        }

        public static string Ch()
        {
            return ajo[223] ?? ajp(223, 4303, 23);
        }

        public static string CI()
        {
            return ajo[224] ?? ajp(224, 4326, 8);
        }

        public static string Ci()
        {
            return ajo[225] ?? ajp(225, 4334, 22);
        }

        public static string CJ()
        {
            return ajo[226] ?? ajp(226, 4356, 26);
        }

        public static string Cj()
        {
            return ajo[227] ?? ajp(227, 4382, 24);
        }

        public static string CK()
        {
            return ajo[228] ?? ajp(228, 4406, 22);
        }

        public static string Ck()
        {
            return ajo[229] ?? ajp(229, 4428, 20);
        }

        public static string CL()
        {
            return ajo[230] ?? ajp(230, 4448, 23);
        }

        public static string Cl()
        {
            return ajo[231] ?? ajp(231, 4471, 20);
        }

        public static string CM()
        {
            return ajo[232] ?? ajp(232, 4491, 10);
        }

        public static string Cm()
        {
            return ajo[233] ?? ajp(233, 4501, 25);
        }

        public static string CN()
        {
            return ajo[234] ?? ajp(234, 4526, 25);
        }

        public static string Cn()
        {
            return ajo[235] ?? ajp(235, 4551, 27);
        }

        public static string CO()
        {
            return ajo[236] ?? ajp(236, 4578, 29);
        }

        public static string Co()
        {
            return ajo[237] ?? ajp(237, 4607, 23);
        }

        public static string CP()
        {
            return ajo[238] ?? ajp(238, 4630, 26);
        }

        public static string Cp()
        {
            return ajo[239] ?? ajp(239, 4656, 21);
        }

        public static string CQ()
        {
            return ajo[240] ?? ajp(240, 4677, 24);
        }

        public static string Cq()
        {
            return ajo[241] ?? ajp(241, 4701, 23);
        }

        /// <summary>
        /// 39 bytes at 4724 end at 4762. Slot 244 also uses a count of 39 but starts at 4787, after
        /// slot 243's 24 bytes.
        /// </summary>
        public static string CR()
        {
            return ajo[242] ?? ajp(242, 4724, 39);
        }

        public static string Cr()
        {
            return ajo[243] ?? ajp(243, 4763, 24);
        }

        /// <summary>
        /// Starts at 4787, which is 4763 + 24. Its 39 bytes end at 4825.
        /// </summary>
        public static string CS()
        {
            return ajo[244] ?? ajp(244, 4787, 39);
        }

        public static string Cs()
        {
            return ajo[245] ?? ajp(245, 4826, 25);
        }

        public static string CT()
        {
            return ajo[246] ?? ajp(246, 4851, 23);
        }

        public static string Ct()
        {
            return ajo[247] ?? ajp(247, 4874, 21);
        }

        public static string CU()
        {
            return ajo[248] ?? ajp(248, 4895, 25);
        }

        public static string Cu()
        {
            return ajo[249] ?? ajp(249, 4920, 18);
        }

        public static string CV()
        {
            return ajo[250] ?? ajp(250, 4938, 11);
        }

        public static string Cv()
        {
            return ajo[251] ?? ajp(251, 4949, 20);
        }

        public static string CW()
        {
            return ajo[252] ?? ajp(252, 4969, 13);
        }

        public static string Cw()
        {
            return ajo[253] ?? ajp(253, 4982, 18);
        }

        public static string CX()
        {
            return ajo[254] ?? ajp(254, 5000, 11);
        }

        public static string Cx()
        {
            return ajo[255] ?? ajp(255, 5011, 17);
        }

        public static string CY()
        {
            return ajo[256] ?? ajp(256, 5028, 10);
        }

        public static string Cy()
        {
            return ajo[257] ?? ajp(257, 5038, 27);
        }

        public static string CZ()
        {
            return ajo[258] ?? ajp(258, 5065, 21);
        }

        public static string Cz()
        {
            return ajo[259] ?? ajp(259, 5086, 30);
        }

        public static string cA()
        {
            return ajo[260] ?? ajp(260, 5116, 26);
        }

        public static string ca()
        {
            return ajo[261] ?? ajp(261, 5142, 23);
        }

        public static string cB()
        {
            return ajo[262] ?? ajp(262, 5165, 34);
        }

        /// <summary>
        /// Two bytes at 5199 and 5200, just after slot 262's 34 bytes from 5165.
        /// </summary>
        public static string cb()
        {
            return ajo[263] ?? ajp(263, 5199, 2);
        }

        public static string cC()
        {
            return ajo[264] ?? ajp(264, 5201, 7);
        }

        public static string cc()
        {
            return ajo[265] ?? ajp(265, 5208, 5);
        }

        public static string cD()
        {
            return ajo[266] ?? ajp(266, 5213, 8);
        }

        public static string cd()
        {
            return ajo[267] ?? ajp(267, 5221, 3);
        }

        public static string cE()
        {
            return ajo[268] ?? ajp(268, 5224, 6);
        }

        public static string ce()
        {
            return ajo[269] ?? ajp(269, 5230, 6);
        }

        public static string cF()
        {
            return ajo[270] ?? ajp(270, 5236, 4);
        }

        public static string cf()
        {
            return ajo[271] ?? ajp(271, 5240, 14);
        }

        public static string cG()
        {
            return ajo[272] ?? ajp(272, 5254, 34);
        }

        /// <summary>
        /// The longest slice in the table, 100 bytes at 5288 ending at 5387. Slot 274 starts at
        /// 5388.
        /// </summary>
        public static string cg()
        {
            return ajo[273] ?? ajp(273, 5288, 100);
        }

        public static string cH()
        {
            return ajo[274] ?? ajp(274, 5388, 2);
        }

        public static string ch()
        {
            return ajo[275] ?? ajp(275, 5390, 11);
        }

        public static string cI()
        {
            return ajo[276] ?? ajp(276, 5401, 23);
        }

        /// <summary>
        /// Three bytes at 5424 to 5426; slot 278 continues from 5427.
        /// </summary>
        public static string ci()
        {
            return ajo[277] ?? ajp(277, 5424, 3);
        }

        public static string cJ()
        {
            return ajo[278] ?? ajp(278, 5427, 20);
        }

        public static string cj()
        {
            return ajo[279] ?? ajp(279, 5447, 25);
        }

        public static string cK()
        {
            return ajo[280] ?? ajp(280, 5472, 28);
        }

        public static string ck()
        {
            return ajo[281] ?? ajp(281, 5500, 13);
        }

        public static string cL()
        {
            return ajo[282] ?? ajp(282, 5513, 8);
        }

        public static string cl()
        {
            return ajo[283] ?? ajp(283, 5521, 14);
        }

        /// <summary>
        /// 40 bytes at 5535, ending at 5574.
        /// </summary>
        public static string cM()
        {
            return ajo[284] ?? ajp(284, 5535, 40);
        }

        public static string cm()
        {
            return ajo[285] ?? ajp(285, 5575, 21);
        }

        public static string cN()
        {
            return ajo[286] ?? ajp(286, 5596, 16);
        }

        public static string cn()
        {
            return ajo[287] ?? ajp(287, 5612, 21);
        }

        public static string cO()
        {
            return ajo[288] ?? ajp(288, 5633, 16);
        }

        public static string co()
        {
            return ajo[289] ?? ajp(289, 5649, 16);
        }

        public static string cP()
        {
            return ajo[290] ?? ajp(290, 5665, 15);
        }

        public static string cp()
        {
            return ajo[291] ?? ajp(291, 5680, 20);
        }

        public static string cQ()
        {
            return ajo[292] ?? ajp(292, 5700, 15);
        }

        public static string cq()
        {
            return ajo[293] ?? ajp(293, 5715, 20);
        }

        public static string cR()
        {
            return ajo[294] ?? ajp(294, 5735, 15);
        }

        public static string cr()
        {
            return ajo[295] ?? ajp(295, 5750, 11);
        }

        public static string cS()
        {
            return ajo[296] ?? ajp(296, 5761, 11);
        }

        public static string cs()
        {
            return ajo[297] ?? ajp(297, 5772, 19);
        }

        public static string cT()
        {
            return ajo[298] ?? ajp(298, 5791, 24);
        }

        public static string ct()
        {
            return ajo[299] ?? ajp(299, 5815, 18);
        }

        public static string cU()
        {
            return ajo[300] ?? ajp(300, 5833, 9);
        }

        public static string cu()
        {
            return ajo[301] ?? ajp(301, 5842, 8);
        }

        public static string cV()
        {
            return ajo[302] ?? ajp(302, 5850, 6);
        }

        public static string cv()
        {
            return ajo[303] ?? ajp(303, 5856, 5);
        }

        public static string cW()
        {
            return ajo[304] ?? ajp(304, 5861, 29);
        }

        /// <summary>
        /// Three bytes at 5890, between slot 304's 29 bytes ending at 5889 and slot 306 at 5893.
        /// </summary>
        public static string cw()
        {
            return ajo[305] ?? ajp(305, 5890, 3);
        }

        public static string cX()
        {
            return ajo[306] ?? ajp(306, 5893, 13);
        }

        /// <summary>
        /// Four bytes at 5906 to 5909; slot 308 starts at 5910.
        /// </summary>
        public static string cx()
        {
            return ajo[307] ?? ajp(307, 5906, 4);
        }

        public static string cY()
        {
            return ajo[308] ?? ajp(308, 5910, 16);
        }

        public static string cy()
        {
            return ajo[309] ?? ajp(309, 5926, 10);
        }

        public static string cZ()
        {
            return ajo[310] ?? ajp(310, 5936, 5);
        }

        public static string cz()
        {
            return ajo[311] ?? ajp(311, 5941, 6);
        }

        public static string DA()
        {
            return ajo[312] ?? ajp(312, 5947, 13);
        }

        public static string Da()
        {
            return ajo[313] ?? ajp(313, 5960, 11);
        }

        public static string DB()
        {
            return ajo[314] ?? ajp(314, 5971, 16);
        }

        public static string Db()
        {
            return ajo[315] ?? ajp(315, 5987, 15);
        }

        public static string DC()
        {
            return ajo[316] ?? ajp(316, 6002, 13);
        }

        public static string Dc()
        {
            return ajo[317] ?? ajp(317, 6015, 11);
        }

        public static string DD()
        {
            return ajo[318] ?? ajp(318, 6026, 16);
        }

        public static string Dd()
        {
            return ajo[319] ?? ajp(319, 6042, 19);
        }

        public static string DE()
        {
            return ajo[320] ?? ajp(320, 6061, 16);
        }

        public static string De()
        {
            return ajo[321] ?? ajp(321, 6077, 26);
        }

        public static string DF()
        {
            return ajo[322] ?? ajp(322, 6103, 22);
        }

        public static string Df()
        {
            return ajo[323] ?? ajp(323, 6125, 17);
        }

        public static string DG()
        {
            return ajo[324] ?? ajp(324, 6142, 11);
        }

        public static string Dg()
        {
            return ajo[325] ?? ajp(325, 6153, 24);
        }

        public static string DH()
        {
            return ajo[326] ?? ajp(326, 6177, 19);
        }

        public static string Dh()
        {
            return ajo[327] ?? ajp(327, 6196, 18);
        }

        /// <summary>
        /// Four bytes at 6214 to 6217, followed by slot 329 at 6218.
        /// </summary>
        public static string DI()
        {
            return ajo[328] ?? ajp(328, 6214, 4);
        }

        public static string Di()
        {
            return ajo[329] ?? ajp(329, 6218, 21);
        }

        public static string DJ()
        {
            return ajo[330] ?? ajp(330, 6239, 9);
        }

        public static string Dj()
        {
            return ajo[331] ?? ajp(331, 6248, 19);
        }

        public static string DK()
        {
            return ajo[332] ?? ajp(332, 6267, 5);
        }

        public static string Dk()
        {
            return ajo[333] ?? ajp(333, 6272, 17);
        }

        /// <summary>
        /// Three bytes at 6289, so slot 335 starts at 6292.
        /// </summary>
        public static string DL()
        {
            return ajo[334] ?? ajp(334, 6289, 3);
        }

        public static string Dl()
        {
            return ajo[335] ?? ajp(335, 6292, 8);
        }

        public static string DM()
        {
            return ajo[336] ?? ajp(336, 6300, 20);
        }

        public static string Dm()
        {
            return ajo[337] ?? ajp(337, 6320, 17);
        }

        public static string DN()
        {
            return ajo[338] ?? ajp(338, 6337, 20);
        }

        public static string Dn()
        {
            return ajo[339] ?? ajp(339, 6357, 18);
        }

        public static string DO()
        {
            return ajo[340] ?? ajp(340, 6375, 17);
        }

        public static string Do()
        {
            return ajo[341] ?? ajp(341, 6392, 20);
        }

        public static string DP()
        {
            return ajo[342] ?? ajp(342, 6412, 6);
        }

        public static string Dp()
        {
            return ajo[343] ?? ajp(343, 6418, 12);
        }

        /// <summary>
        /// 54 bytes at 6430 end at 6483, and slot 345 starts at 6484.
        /// </summary>
        public static string DQ()
        {
            return ajo[344] ?? ajp(344, 6430, 54);
        }

        public static string Dq()
        {
            return ajo[345] ?? ajp(345, 6484, 26);
        }

        public static string DR()
        {
            return ajo[346] ?? ajp(346, 6510, 12);
        }

        public static string Dr()
        {
            return ajo[347] ?? ajp(347, 6522, 23);
        }

        public static string DS()
        {
            return ajo[348] ?? ajp(348, 6545, 14);
        }

        public static string Ds()
        {
            return ajo[349] ?? ajp(349, 6559, 5);
        }

        /// <summary>
        /// Single byte at 6564, the last count-1 slice; slot 351 starts at 6565.
        /// </summary>
        public static string DT()
        {
            return ajo[350] ?? ajp(350, 6564, 1);
        }

        public static string Dt()
        {
            return ajo[351] ?? ajp(351, 6565, 18);
        }

        public static string DU()
        {
            return ajo[352] ?? ajp(352, 6583, 37);
        }

        public static string Du()
        {
            return ajo[353] ?? ajp(353, 6620, 32);
        }

        /// <summary>
        /// The last non-empty slice: 39 bytes at 6652 end at 6691, the same offset that slots 355
        /// to 495 use with a count of zero. If ajn is shorter than 6691 bytes, this first call
        /// throws ArgumentOutOfRangeException from GetString.
        /// </summary>
        public static string DV()
        {
            return ajo[354] ?? ajp(354, 6652, 39);
        }

        /// <summary>
        /// The accessors from index 355 on are called by GeneralControl, FormSetDevelopmentProject and
        /// FormGotoLine, but the table holds no slice for them. Each reads an empty slice at the end
        /// of the table (6691, count 0), in the order of their names.
        /// </summary>
        public static string dS()
        {
            return ajo[355] ?? ajp(355, 6691, 0);
        }

        public static string FE()
        {
            // A read of zero bytes at offset 6691 is in range for GetString as long as ajn holds
            // at least 6691 bytes, because an index equal to the array length is accepted when the
            // count is 0.
            return ajo[356] ?? ajp(356, 6691, 0);
        }

        public static string FF()
        {
            return ajo[357] ?? ajp(357, 6691, 0);
        }

        public static string FG()
        {
            return ajo[358] ?? ajp(358, 6691, 0);
        }

        public static string FM()
        {
            return ajo[359] ?? ajp(359, 6691, 0);
        }

        public static string Fm()
        {
            return ajo[360] ?? ajp(360, 6691, 0);
        }

        /// <summary>
        /// The accessors from slot 355 on decode the same empty text. Each caches it in its own
        /// slot, though, so the first call to each one still goes through ajp once.
        /// </summary>
        public static string FN()
        {
            return ajo[361] ?? ajp(361, 6691, 0);
        }

        public static string Fn()
        {
            return ajo[362] ?? ajp(362, 6691, 0);
        }

        public static string FO()
        {
            return ajo[363] ?? ajp(363, 6691, 0);
        }

        public static string Fo()
        {
            return ajo[364] ?? ajp(364, 6691, 0);
        }

        public static string IS()
        {
            return ajo[365] ?? ajp(365, 6691, 0);
        }

        public static string Is()
        {
            return ajo[366] ?? ajp(366, 6691, 0);
        }

        public static string IT()
        {
            return ajo[367] ?? ajp(367, 6691, 0);
        }

        public static string It()
        {
            return ajo[368] ?? ajp(368, 6691, 0);
        }

        public static string Iw()
        {
            return ajo[369] ?? ajp(369, 6691, 0);
        }

        /// <summary>
        /// Offset 6691 equals 6652 + 39, the end of slot 354. If the table grew with new slices
        /// after slot 354, these offsets would still point at the old end and still decode to empty
        /// text.
        /// </summary>
        public static string IX()
        {
            return ajo[370] ?? ajp(370, 6691, 0);
        }

        public static string Ix()
        {
            return ajo[371] ?? ajp(371, 6691, 0);
        }

        public static string IY()
        {
            return ajo[372] ?? ajp(372, 6691, 0);
        }

        public static string Iy()
        {
            return ajo[373] ?? ajp(373, 6691, 0);
        }

        public static string IZ()
        {
            return ajo[374] ?? ajp(374, 6691, 0);
        }

        public static string Iz()
        {
            return ajo[375] ?? ajp(375, 6691, 0);
        }

        public static string iA()
        {
            return ajo[376] ?? ajp(376, 6691, 0);
        }

        public static string ia()
        {
            return ajo[377] ?? ajp(377, 6691, 0);
        }

        public static string iB()
        {
            return ajo[378] ?? ajp(378, 6691, 0);
        }

        public static string ib()
        {
            return ajo[379] ?? ajp(379, 6691, 0);
        }

        public static string iC()
        {
            return ajo[380] ?? ajp(380, 6691, 0);
        }

        public static string ic()
        {
            return ajo[381] ?? ajp(381, 6691, 0);
        }

        public static string iD()
        {
            return ajo[382] ?? ajp(382, 6691, 0);
        }

        public static string id()
        {
            return ajo[383] ?? ajp(383, 6691, 0);
        }

        public static string iE()
        {
            return ajo[384] ?? ajp(384, 6691, 0);
        }

        public static string ie()
        {
            return ajo[385] ?? ajp(385, 6691, 0);
        }

        public static string iF()
        {
            return ajo[386] ?? ajp(386, 6691, 0);
        }

        /// <summary>
        /// The @ prefix makes the keyword if usable as a method name; call sites need it too.
        /// </summary>
        public static string @if()
        {
            return ajo[387] ?? ajp(387, 6691, 0);
        }

        public static string iG()
        {
            return ajo[388] ?? ajp(388, 6691, 0);
        }

        public static string ig()
        {
            return ajo[389] ?? ajp(389, 6691, 0);
        }

        public static string iH()
        {
            return ajo[390] ?? ajp(390, 6691, 0);
        }

        public static string ih()
        {
            return ajo[391] ?? ajp(391, 6691, 0);
        }

        public static string iI()
        {
            return ajo[392] ?? ajp(392, 6691, 0);
        }

        public static string ii()
        {
            return ajo[393] ?? ajp(393, 6691, 0);
        }

        public static string iJ()
        {
            return ajo[394] ?? ajp(394, 6691, 0);
        }

        public static string ij()
        {
            return ajo[395] ?? ajp(395, 6691, 0);
        }

        public static string iK()
        {
            return ajo[396] ?? ajp(396, 6691, 0);
        }

        public static string ik()
        {
            return ajo[397] ?? ajp(397, 6691, 0);
        }

        public static string iL()
        {
            return ajo[398] ?? ajp(398, 6691, 0);
        }

        public static string il()
        {
            return ajo[399] ?? ajp(399, 6691, 0);
        }

        public static string iM()
        {
            return ajo[400] ?? ajp(400, 6691, 0);
        }

        public static string im()
        {
            return ajo[401] ?? ajp(401, 6691, 0);
        }

        public static string iN()
        {
            return ajo[402] ?? ajp(402, 6691, 0);
        }

        /// <summary>
        /// The @ prefix makes the keyword in usable as a method name.
        /// </summary>
        public static string @in()
        {
            return ajo[403] ?? ajp(403, 6691, 0);
        }

        public static string iO()
        {
            return ajo[404] ?? ajp(404, 6691, 0);
        }

        public static string io()
        {
            return ajo[405] ?? ajp(405, 6691, 0);
        }

        public static string iP()
        {
            return ajo[406] ?? ajp(406, 6691, 0);
        }

        public static string ip()
        {
            return ajo[407] ?? ajp(407, 6691, 0);
        }

        public static string iQ()
        {
            return ajo[408] ?? ajp(408, 6691, 0);
        }

        public static string iq()
        {
            return ajo[409] ?? ajp(409, 6691, 0);
        }

        public static string iR()
        {
            return ajo[410] ?? ajp(410, 6691, 0);
        }

        public static string ir()
        {
            return ajo[411] ?? ajp(411, 6691, 0);
        }

        public static string iS()
        {
            return ajo[412] ?? ajp(412, 6691, 0);
        }

        /// <summary>
        /// The @ prefix makes the keyword is usable as a method name. It is distinct from Is and IS
        /// only by case.
        /// </summary>
        public static string @is()
        {
            return ajo[413] ?? ajp(413, 6691, 0);
        }

        public static string iT()
        {
            return ajo[414] ?? ajp(414, 6691, 0);
        }

        public static string it()
        {
            return ajo[415] ?? ajp(415, 6691, 0);
        }

        public static string iU()
        {
            return ajo[416] ?? ajp(416, 6691, 0);
        }

        public static string iu()
        {
            return ajo[417] ?? ajp(417, 6691, 0);
        }

        public static string iV()
        {
            return ajo[418] ?? ajp(418, 6691, 0);
        }

        public static string iv()
        {
            return ajo[419] ?? ajp(419, 6691, 0);
        }

        public static string iW()
        {
            return ajo[420] ?? ajp(420, 6691, 0);
        }

        public static string iw()
        {
            return ajo[421] ?? ajp(421, 6691, 0);
        }

        public static string iX()
        {
            return ajo[422] ?? ajp(422, 6691, 0);
        }

        public static string ix()
        {
            return ajo[423] ?? ajp(423, 6691, 0);
        }

        public static string iY()
        {
            return ajo[424] ?? ajp(424, 6691, 0);
        }

        public static string iy()
        {
            return ajo[425] ?? ajp(425, 6691, 0);
        }

        public static string iZ()
        {
            return ajo[426] ?? ajp(426, 6691, 0);
        }

        public static string iz()
        {
            return ajo[427] ?? ajp(427, 6691, 0);
        }

        /// <summary>
        /// Because decoding happens only when the slot is null, storing a string in ajo[428]
        /// beforehand makes this accessor return that string without ever reading ajn. The same
        /// holds for any slot.
        /// </summary>
        public static string JA()
        {
            return ajo[428] ?? ajp(428, 6691, 0);
        }

        public static string Ja()
        {
            return ajo[429] ?? ajp(429, 6691, 0);
        }

        public static string JB()
        {
            return ajo[430] ?? ajp(430, 6691, 0);
        }

        public static string Jb()
        {
            return ajo[431] ?? ajp(431, 6691, 0);
        }

        public static string JC()
        {
            return ajo[432] ?? ajp(432, 6691, 0);
        }

        public static string Jc()
        {
            return ajo[433] ?? ajp(433, 6691, 0);
        }

        public static string JD()
        {
            return ajo[434] ?? ajp(434, 6691, 0);
        }

        public static string Jd()
        {
            return ajo[435] ?? ajp(435, 6691, 0);
        }

        public static string JE()
        {
            return ajo[436] ?? ajp(436, 6691, 0);
        }

        public static string Je()
        {
            return ajo[437] ?? ajp(437, 6691, 0);
        }

        public static string JF()
        {
            return ajo[438] ?? ajp(438, 6691, 0);
        }

        public static string Jf()
        {
            return ajo[439] ?? ajp(439, 6691, 0);
        }

        public static string JG()
        {
            return ajo[440] ?? ajp(440, 6691, 0);
        }

        public static string Jg()
        {
            return ajo[441] ?? ajp(441, 6691, 0);
        }

        public static string JH()
        {
            return ajo[442] ?? ajp(442, 6691, 0);
        }

        public static string Jh()
        {
            return ajo[443] ?? ajp(443, 6691, 0);
        }

        public static string JI()
        {
            return ajo[444] ?? ajp(444, 6691, 0);
        }

        public static string Ji()
        {
            return ajo[445] ?? ajp(445, 6691, 0);
        }

        public static string JJ()
        {
            return ajo[446] ?? ajp(446, 6691, 0);
        }

        public static string Jj()
        {
            return ajo[447] ?? ajp(447, 6691, 0);
        }

        /// <summary>
        /// Assigning a fresh string array to ajo discards every cached text at once, since a new
        /// array's slots are all null. Each accessor then decodes again on its next call.
        /// </summary>
        public static string JK()
        {
            return ajo[448] ?? ajp(448, 6691, 0);
        }

        public static string Jk()
        {
            return ajo[449] ?? ajp(449, 6691, 0);
        }

        public static string JL()
        {
            return ajo[450] ?? ajp(450, 6691, 0);
        }

        public static string Jl()
        {
            return ajo[451] ?? ajp(451, 6691, 0);
        }

        public static string JM()
        {
            return ajo[452] ?? ajp(452, 6691, 0);
        }

        public static string Jm()
        {
            return ajo[453] ?? ajp(453, 6691, 0);
        }

        public static string JN()
        {
            return ajo[454] ?? ajp(454, 6691, 0);
        }

        public static string Jn()
        {
            return ajo[455] ?? ajp(455, 6691, 0);
        }

        public static string JO()
        {
            return ajo[456] ?? ajp(456, 6691, 0);
        }

        public static string Jo()
        {
            return ajo[457] ?? ajp(457, 6691, 0);
        }

        public static string JP()
        {
            return ajo[458] ?? ajp(458, 6691, 0);
        }

        public static string Jp()
        {
            return ajo[459] ?? ajp(459, 6691, 0);
        }

        public static string JQ()
        {
            return ajo[460] ?? ajp(460, 6691, 0);
        }

        public static string Jq()
        {
            return ajo[461] ?? ajp(461, 6691, 0);
        }

        public static string JR()
        {
            return ajo[462] ?? ajp(462, 6691, 0);
        }

        public static string Jr()
        {
            return ajo[463] ?? ajp(463, 6691, 0);
        }

        public static string JS()
        {
            return ajo[464] ?? ajp(464, 6691, 0);
        }

        public static string Js()
        {
            return ajo[465] ?? ajp(465, 6691, 0);
        }

        public static string JT()
        {
            return ajo[466] ?? ajp(466, 6691, 0);
        }

        public static string Jt()
        {
            return ajo[467] ?? ajp(467, 6691, 0);
        }

        public static string JU()
        {
            return ajo[468] ?? ajp(468, 6691, 0);
        }

        public static string Ju()
        {
            return ajo[469] ?? ajp(469, 6691, 0);
        }

        public static string JV()
        {
            return ajo[470] ?? ajp(470, 6691, 0);
        }

        public static string Jv()
        {
            return ajo[471] ?? ajp(471, 6691, 0);
        }

        public static string JW()
        {
            return ajo[472] ?? ajp(472, 6691, 0);
        }

        public static string Jw()
        {
            return ajo[473] ?? ajp(473, 6691, 0);
        }

        public static string JX()
        {
            return ajo[474] ?? ajp(474, 6691, 0);
        }

        public static string Jx()
        {
            return ajo[475] ?? ajp(475, 6691, 0);
        }

        public static string JY()
        {
            return ajo[476] ?? ajp(476, 6691, 0);
        }

        public static string Jy()
        {
            return ajo[477] ?? ajp(477, 6691, 0);
        }

        public static string JZ()
        {
            return ajo[478] ?? ajp(478, 6691, 0);
        }

        public static string Jz()
        {
            return ajo[479] ?? ajp(479, 6691, 0);
        }

        public static string jA()
        {
            return ajo[480] ?? ajp(480, 6691, 0);
        }

        public static string ja()
        {
            return ajo[481] ?? ajp(481, 6691, 0);
        }

        public static string jB()
        {
            return ajo[482] ?? ajp(482, 6691, 0);
        }

        public static string jb()
        {
            return ajo[483] ?? ajp(483, 6691, 0);
        }

        public static string jC()
        {
            return ajo[484] ?? ajp(484, 6691, 0);
        }

        public static string jc()
        {
            return ajo[485] ?? ajp(485, 6691, 0);
        }

        public static string jD()
        {
            return ajo[486] ?? ajp(486, 6691, 0);
        }

        public static string jd()
        {
            return ajo[487] ?? ajp(487, 6691, 0);
        }

        public static string jE()
        {
            return ajo[488] ?? ajp(488, 6691, 0);
        }

        public static string je()
        {
            return ajo[489] ?? ajp(489, 6691, 0);
        }

        public static string jF()
        {
            return ajo[490] ?? ajp(490, 6691, 0);
        }

        public static string jf()
        {
            return ajo[491] ?? ajp(491, 6691, 0);
        }

        public static string jG()
        {
            return ajo[492] ?? ajp(492, 6691, 0);
        }

        public static string jg()
        {
            return ajo[493] ?? ajp(493, 6691, 0);
        }

        public static string jH()
        {
            return ajo[494] ?? ajp(494, 6691, 0);
        }

        /// <summary>
        /// The final accessor uses the same offset 6691 and count 0 as slots 355 to 494. Any change
        /// to that offset would have to be made in 141 accessors.
        /// </summary>
        public static string jh()
        {
            return ajo[495] ?? ajp(495, 6691, 0);
        }
    }
}
