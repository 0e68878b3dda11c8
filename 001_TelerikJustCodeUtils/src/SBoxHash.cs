/*
 * Folds a sequence of bytes into a 64-bit running hash: each step multiplies the current value by
 * three, written as a shift left by one plus the value itself, then XORs in the S_BOX entry picked
 * by the next byte. Every overload breaks its input into bytes and applies that same step. Results
 * can be chained by passing each returned value back in as initialHashValue, starting from
 * INITIAL_VALUE. Integers are fed least significant byte first, each char as its low byte then its
 * high byte, and strings, builders and arrays element by element in index order.
 */
using System.Text;

namespace Telerik.JustCode.Utils
{
    /// <summary>
    /// <summary>Hash function based on the sbox algorithm.
    /// 
    /// The shifting and multiplying steps are done as
    /// {@code 3*n = (n<<1) + n}.</summary>
    /// </summary>
    public static class SBoxHash
    { 
        /// <summary>t[256] table of external constants used by sbox hash </summary>
        private static readonly ulong[] S_BOX = new ulong[] { 
			7456240687691039888, 16957705703940674074UL, 3898804100061984966, 6375370861209516735, 15042454157039632069UL,
            16946916994554064978UL, 4193133228096261229, 4278793610629835881, 4508050925019637337, 3746520904843540278,
            14259535851334130122UL, 18352544217875297996UL, 11348419469630255246UL, 1752310623019356668, 5615401167793265261,
            16250008576371942850UL, 1932727997730572421, 6236262650825349724, 11844868011561386981UL, 6622620204923822915,
            18390616510985426126UL, 1906975845376427975, 1742157618632285401, 1593665820413954406, 5552403907049562162,
            5996507183328035530, 7727111484930700460, 17393038253858987815UL, 13847431689855357545UL, 9769716111743779917,
            18096165568214147409UL, 5632120827099661283, 13227892954112354081UL, 2693610321617183112, 16950833683545031434UL,
            18280916399996622256UL, 7491988942090835930, 4876046187500820367, 12385223208948020322UL, 12401669277344585514UL,
            2731079293258257582, 9132994462039082379, 12977731002164782762UL, 18151406335872782262UL, 11826155881524082236UL,
            4582637689450143822, 9589771059814433049UL, 14645844828747817017UL, 13213813397089974303UL, 16789767038881560328UL,
            9728492284526082358UL, 15014659143981997729UL, 3744807906495575007, 18184020838336026657UL, 10564280545064196191UL,
            4595541091016266102, 18227975889962354841UL, 209981682726607680, 189240974270898883, 9001798997505158039UL,
            10988329023962550801UL, 8383243564721381922UL, 5230628909193935207, 8105727277580391591UL, 6988344831345345838,
            6081984322610840868, 2537012493289148116, 14813512372432150395UL, 15121731837281786789UL, 2000460490064528573,
            16646912918675130924UL, 17896048080636945039UL, 11914432957045073968UL, 7776788321258662259, 17128562316317921372UL,
            3812122819916332630, 11129971582084155304UL, 15789794775269431474UL, 5786107658366698038, 1307308659559297844,
            13923895718231003778UL, 13203713667499534875UL, 5112022371995445725, 3697117504491553083, 10987061126141718196UL,
            3580494858889878534, 17640289523022305973UL, 5690860548170938336, 18218854712887677788UL, 13991374867073010416UL,
            14868752924225759312UL, 510059997044685152, 6150580467222179682, 9702133135767096899UL, 17243240054664479051UL,
            15500946142514860475UL, 1110177016738754806, 8728125041057280141UL, 1697707562916279701, 15560709875536972962UL,
            2839594750571059888, 3779674442621124825, 9065607850415723824UL, 14834681082418130337UL, 5843599377750528574,
            9886887077684115212UL, 3281160102535960536, 8741090532662205770UL, 10270199011533734177UL, 6418413143095030909,
            4040648640530232119, 8487635782370481417UL, 14263716124501035432UL, 9398504602654755216UL, 15920662972687286859UL,
            6541541119128621101, 5772463406756817897, 15497745209205207617UL, 1861525297787343846, 6397558577572808791,
            7106671981643940480, 2356705723143056743, 8283392074793512636UL, 10353685305409574037UL, 17173169796934391914UL,
            11870196030041203443UL, 18096411456327179092UL, 13435581128146921933UL, 7074678881051116222, 3174188543114570522,
            808533555197344473, 3320671584076219060, 409604807112400941, 15082997060898148012UL, 4809108005714261660,
            12982722921541793354UL, 11801166884276291413UL, 2459612337492295626, 14694601614961722992UL, 14289775813969115235UL,
            8219289413966258978UL, 18365135008212218416UL, 11485564683281411796UL, 5710096561680521561, 12103002567769562672UL,
            5966756179778419382, 3930904396201433625, 15699627064594790143UL, 6073349857107526963, 3205867892985306040,
            15030352246802993867UL, 7999626833979003920, 4237448122716534105, 8672119962090620497UL, 12186433384729746297UL,
            6132646909259399087, 6525612354160609302, 9342709234139558916UL, 8203083087077607674UL, 14437306907338014743UL,
            15608265653277337386UL, 13122830990760963468UL, 16265593668876225304UL, 7365551926262379505, 5230729146212670745,
            7867423962891841004, 3135917566040831714, 15736913153749853676UL, 14935405725907248182UL, 4357387047135800627,
            1584667753358893829, 3253254635702984024, 12253390418233243145UL, 6898863282244089137, 6335834355171143981,
            5977816297785586791, 4364396600769592775, 12140158381256822294UL, 11702081568391534688UL, 13288375087399805129UL,
            13387520420206662144UL, 16617709347659150752UL, 11682984881060668537UL, 5440308586870548950, 6540385324751000293,
            15206104235961279950UL, 12961292555764152067UL, 14187699028309185200UL, 6636535635019734517, 16673846741272463263UL,
            2477867780061338146, 17888589737866183219UL, 5607963797760590593, 5291707470471291037, 14782438939228151724UL,
            10864193578814762810UL, 11928566057363824965UL, 5204474998340756294, 4256820229550566867, 4597637734124025885,
            16476259768996667674UL, 3989458387761361428, 154756603359792437, 3349725274234402766, 7300392064500580821,
            13183956455744743750UL, 5471658240992816282, 8611443832245459452UL, 94594021936826485, 18119853683956745149UL,
            11024920628691938753UL, 5177469391005112402, 10012332545339321256UL, 6151857655810733531, 1409710174804851874,
            12468077847760654984UL, 14813592198942950312UL, 9918990180786340922UL, 6654206510042446840, 6398356419950343386,
            3438460158689390766, 3679266001979158952, 3106438484252043050, 12937433223526818218UL, 1963211346036261561,
            8749911725107968835UL, 7206049761221887973, 12192948666952308884UL, 8133988968152788775UL, 13605440669857306601UL,
            12726731177617272499UL, 3883250182564814081, 2998129876557851589, 6282703491185179493, 13264935205970806279UL,
            15418469134545715665UL, 3782995674301614450, 6568184756935891602, 4678075208856398061, 18243477991434354261UL,
            2365066065211972865, 17256805554592236038UL, 10752072486227251418UL, 13303707844960540254UL, 9677645809471344237UL,
            15494418358101168533UL, 17944760966363294081UL, 14002619176575874341UL, 17462881170210602145UL, 2535205664414649666,
            15326203504130038862UL, 5373802637172514118, 16424942274145232637UL, 5249618935636127441, 351474587078868358,
            12532523685420166666UL };

        /// <summary>Initial value for sbox hash. </summary>
        public static ulong INITIAL_VALUE = 16046249326286977726UL;

        /// <summary>Update a sbox_hash value given a single byte.</summary>
        /// <param name="b">byte value used to update the sbox hash value
        ///  </param>
        /// <param name="initialHashValue">the initial hash value
        /// </param>
        /// <returns>updated hash
        /// </returns>
        public static ulong UpdateHash(byte b, ulong initialHashValue)
        {
            ulong i = initialHashValue;
            // Computes 3*i without a multiply: for i = 5, (5 << 1) + 5 = 15, which is then XORed
            // with the table entry for b. The shift discards the top bit and, in the default
            // unchecked context, the addition wraps, so the value stays 64-bit; for i = 2^63 the
            // shift gives 0 and the sum is 2^63. Any byte value 0 to 255 indexes the 256-entry
            // table.
            return ((i << 1) + i) ^ S_BOX[b];
        }

        /// <summary>
        /// Updates the hash value with len bytes starting at offset.
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="offset"></param>
        /// <param name="len"></param>
        /// <param name="initialHashValue">
        /// The initialHashValue
        /// </param>
        /// <returns>
        /// updated hash
        /// </returns>
        public static ulong UpdateHash(byte[] bytes, int offset, int len, ulong initialHashValue)
        {
            ulong hashValue = initialHashValue;
            // Hashes the half-open range [offset, offset + len); a len of zero returns
            // initialHashValue unchanged, and a negative offset or a range past the array end
            // throws IndexOutOfRangeException. Because bytes are hashed strictly in order,
            // splitting a range into consecutive pieces and chaining the results gives the same
            // value as one call over the whole range.
            for (int i = offset; i < offset + len; i++)
            {
                // Same step as the single-byte overload, inlined; bytes[i] is already 0 to 255 so
                // it indexes S_BOX directly.
                hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[bytes[i]];
            }
            return hashValue;
        }

        /// <summary>
        /// Calls UpdateHash(bytes, 0, bytes.length, initialHashValue)
        /// </summary>
        /// <returns>
        /// Whatever UpdateHash(bytes, 0, bytes.length, initialHashValue); returns
        /// </returns>
        public static ulong UpdateHash(byte[] bytes, ulong initialHashValue)
        {
            // Covers the whole array; a null array throws NullReferenceException at bytes.Length.
            return UpdateHash(bytes, 0, bytes.Length, initialHashValue);
        }

        /// <summary> Update hash value given a signed <code>long</code> value to a hash value.</summary>
        /// <param name="lValue">signed <code>long</code> value used to update the hash value.
        ///  </param>
        /// <param name="initialHashValue">
        /// The initialHashValue
        /// </param>
        /// <returns>updated hash
        /// </returns>
        public static ulong UpdateHash(long lValue, ulong initialHashValue)
        {
            ulong hashValue = initialHashValue;
            // Masking with 0xFF keeps only the low byte as a value 0 to 255, even when lValue is
            // negative, so the index is always in range. The eight steps consume all eight bytes
            // from least to most significant: for lValue = 0x0102 the first two steps use
            // S_BOX[0x02] then S_BOX[0x01], and the remaining six use S_BOX[0].
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(lValue & 0xFF)];
            // The shift is arithmetic and copies the sign bit in, but only eight bytes are ever
            // read, so the copied bits never reach a mask; for -1 every step uses S_BOX[255].
            lValue >>= 8;
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(lValue & 0xFF)];
            lValue >>= 8;
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(lValue & 0xFF)];
            lValue >>= 8;
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(lValue & 0xFF)];
            lValue >>= 8;
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(lValue & 0xFF)];
            lValue >>= 8;
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(lValue & 0xFF)];
            lValue >>= 8;
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(lValue & 0xFF)];
            lValue >>= 8;
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(lValue & 0xFF)];
            return hashValue;
        }
        
        /// <summary>
        /// Four-byte counterpart of the long overload: hashes the bytes of iValue least significant
        /// first, masking each to 0 to 255 so negative values still give in-range indexes. The int
        /// 5 and the long 5 hash differently, since the long overload applies four more steps with
        /// S_BOX[0].
        /// </summary>
        public static ulong UpdateHash(int iValue, ulong initialHashValue)
        {
            ulong hashValue = initialHashValue;

            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(iValue & 0xFF)];
            iValue >>= 8;
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(iValue & 0xFF)];
            iValue >>= 8;
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(iValue & 0xFF)];
            iValue >>= 8;
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(iValue & 0xFF)];
            return hashValue;
        }

        /// <summary> Update hash value to a hash value given an Unicode <code>string</code>.</summary>
        /// <param name="s"><code>string</code>, <code>s</code>, used to update a hash value.</param>
        /// <param name="initialHashValue">
        /// The initialHashValue
        /// </param>
        /// <returns>updated hash
        /// </returns>
        public static ulong UpdateHash(string s, ulong initialHashValue)
        {
            ulong hashValue = initialHashValue;
            // A null string is hashed as the int 255, since that literal picks the int overload,
            // so it feeds the four bytes 0xFF, 0, 0, 0. It therefore differs from the empty
            // string, which leaves initialHashValue unchanged.
            if (s == null)
                hashValue = UpdateHash(255, initialHashValue);
            else
            {
                int len = s.Length;
                for (int i = 0; i < len; i++)
                {
                    // Each char goes through the char overload, so a string of n chars applies 2n
                    // steps; for "A" that is S_BOX[0x41] then S_BOX[0x00].
                    hashValue = UpdateHash(s[i], hashValue);
                }
            }
            return hashValue;
        }

        public static ulong UpdateHash(StringBuilder sb, ulong initialHashValue)
        {
            ulong hashValue = initialHashValue;
            // Hashes the builder's chars exactly as the string overload does, so a builder and a
            // string with the same content give the same hash. There is no null case here: a null
            // sb throws NullReferenceException at sb.Length.
            int len = sb.Length;
            for (int i = 0; i < len; i++)
            {
                hashValue = UpdateHash(sb[i], hashValue);
            }
            return hashValue;
        }

        public static ulong UpdateHash(char[] chars, int offset, int len, ulong initialHashValue)
        {
            ulong hashValue = initialHashValue;
            // Hashes chars[offset] up to but not including chars[offset + len], two steps per
            // char, matching the string overload for the same chars; a range past the array end
            // throws IndexOutOfRangeException.
            for (int i = offset; i < offset + len; i++)
            {
                hashValue = UpdateHash(chars[i], hashValue);
            }
            return hashValue;
        }

        /// <summary> Update hash value to a hash value given an Unicode character, usually encoded
        /// in two bytes.
        /// 
        /// </summary>
        /// <param name="ch">Unicode character used to update a hash value, usually encoded in
        /// two-bytes.
        /// </param>
        /// <param name="initialHashValue"></param>
        /// <returns> updated hash
        /// </returns>
        public static ulong UpdateHash(char ch, ulong initialHashValue)
        {
            ulong hashValue = initialHashValue;
            // inline instead of hashing each byte through a separate call
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[(int)(ch & 0xFF)];
            hashValue = ((hashValue << 1) + hashValue) ^ S_BOX[ch >> 8];
            return hashValue;
        }
    }
}
