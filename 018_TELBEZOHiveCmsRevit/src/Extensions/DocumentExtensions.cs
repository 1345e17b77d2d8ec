/*
 * Maps a header string to a replacement taken from StringTable, ignoring the letter case of the
 * input. EncryptHeader upper-cases its argument, hashes it with StringHasher.ComputeStringHash,
 * and switches on that hash to reach the one table entry the header could equal. Only an exact
 * string comparison against that entry lets the paired output entry replace the header. Input
 * matching no entry comes back upper-cased and otherwise unchanged. No state is kept between
 * calls, and each call reads its key and replacement from StringTable again.
 */
using StringResources;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    internal static partial class DocumentExtensions
    {
        /// <summary>
        /// Returns either a replacement string from StringTable or the upper-cased input. It is
        /// private, so only members of DocumentExtensions can call it. At most one table key is
        /// compared per call, because the hash switch picks a single case. A null argument throws
        /// NullReferenceException at the ToUpper call before any lookup runs, so callers must pass
        /// a non-null header. Calling it again on its own output is not guaranteed to give the same
        /// result: a replacement string may itself hash to a key in the switch.
        /// </summary>
        private static string EncryptHeader(string header)
        {
            // Upper-casing first makes the lookup case-insensitive: "abc", "Abc" and "ABC" all
            // reach the same case, provided the keys in StringTable are stored upper-case. The
            // parameterless ToUpper follows the current culture, so the hash and the comparison
            // below depend on the thread's culture settings. The reassigned value is also what the
            // method returns when nothing matches, so the caller never gets back the original
            // casing.
            header = header.ToUpper();
            // The hash narrows the search to one candidate key before any string comparison runs.
            // Case labels are unsigned constants and C# forbids duplicate labels, so every key
            // here has a distinct hash. A new key whose hash equals an existing label has to be
            // added as a second comparison inside that existing case, not as a new case.
            switch (StringHasher.ComputeStringHash(header))
            {
                // In C# the default section runs only when no label matches, wherever it appears,
                // so listing it first does not shadow the cases below. It leaves the upper-cased
                // header as the result for any hash that has no entry.
                default:
                    break;
                // Worked trace: a header whose upper-cased form hashes to 85961257 jumps here and
                // is compared with entry 15460. If they are equal, the result becomes entry 20506.
                // If not, break keeps the upper-cased header.
                case 85961257u:
                    // A matching hash alone does not prove a match, because unrelated strings can
                    // share a hash. This equality test is the real check, and each case below
                    // repeats it against its own single key.
                    if (header == StringTable.GetString(15460))
                    {
                        // The replacement is looked up only after the comparison succeeds, so a
                        // miss costs one table read and a hit costs two.
                        header = StringTable.GetString(20506);
                    }
                    // Each section ends in break because C# does not allow falling through into
                    // the next case. A failed comparison therefore also skips every other key and
                    // goes straight to the return.
                    break;
                // For a hash of 93429064 the key is entry 17562. On a match the header becomes
                // entry 22826.
                case 93429064u:
                    if (header == StringTable.GetString(17562))
                    {
                        header = StringTable.GetString(22826);
                    }
                    break;
                case 100932685u:
                    if (header == StringTable.GetString(19210))
                    {
                        header = StringTable.GetString(24384);
                    }
                    break;
                // Labels run in ascending numeric order. Moving a case, for example this one for
                // 118696829, leaves behavior unchanged, since C# picks a case by its label, not
                // its position.
                case 118696829u:
                    if (header == StringTable.GetString(19066))
                    {
                        header = StringTable.GetString(24248);
                    }
                    break;
                case 125871056u:
                    if (header == StringTable.GetString(16142))
                    {
                        header = StringTable.GetString(21264);
                    }
                    break;
                case 138430537u:
                    if (header == StringTable.GetString(16640))
                    {
                        header = StringTable.GetString(21834);
                    }
                    break;
                case 140299196u:
                    if (header == StringTable.GetString(15480))
                    {
                        header = StringTable.GetString(20528);
                    }
                    break;
                case 144341379u:
                    if (header == StringTable.GetString(17928))
                    {
                        header = StringTable.GetString(23226);
                    }
                    break;
                // If the hash is 315914208 but the header differs from entry 17614, the method
                // returns the upper-cased header, not entry 22882.
                case 315914208u:
                    if (header == StringTable.GetString(17614))
                    {
                        header = StringTable.GetString(22882);
                    }
                    break;
                case 321195797u:
                    if (header == StringTable.GetString(14788))
                    {
                        header = StringTable.GetString(19858);
                    }
                    break;
                case 349331867u:
                    if (header == StringTable.GetString(15570))
                    {
                        header = StringTable.GetString(20630);
                    }
                    break;
                case 390958624u:
                    if (header == StringTable.GetString(17120))
                    {
                        header = StringTable.GetString(22374);
                    }
                    break;
                case 421525827u:
                    if (header == StringTable.GetString(17178))
                    {
                        header = StringTable.GetString(22438);
                    }
                    break;
                case 446204739u:
                    if (header == StringTable.GetString(19294))
                    {
                        header = StringTable.GetString(24474);
                    }
                    break;
                case 458524107u:
                    if (header == StringTable.GetString(16864))
                    {
                        header = StringTable.GetString(22080);
                    }
                    break;
                case 488889599u:
                    if (header == StringTable.GetString(15044))
                    {
                        header = StringTable.GetString(20084);
                    }
                    break;
                case 493754540u:
                    if (header == StringTable.GetString(16732))
                    {
                        header = StringTable.GetString(21934);
                    }
                    break;
                case 533148190u:
                    if (header == StringTable.GetString(17272))
                    {
                        header = StringTable.GetString(22542);
                    }
                    break;
                case 574220809u:
                    if (header == StringTable.GetString(18142))
                    {
                        header = StringTable.GetString(23426);
                    }
                    break;
                case 642357858u:
                    if (header == StringTable.GetString(19236))
                    {
                        header = StringTable.GetString(24412);
                    }
                    break;
                case 688978065u:
                    if (header == StringTable.GetString(17504))
                    {
                        header = StringTable.GetString(22764);
                    }
                    break;
                case 699447010u:
                    if (header == StringTable.GetString(19388))
                    {
                        header = StringTable.GetString(24536);
                    }
                    break;
                case 724894052u:
                    if (header == StringTable.GetString(15214))
                    {
                        header = StringTable.GetString(20242);
                    }
                    break;
                case 733991774u:
                    if (header == StringTable.GetString(15542))
                    {
                        header = StringTable.GetString(20598);
                    }
                    break;
                case 738188067u:
                    if (header == StringTable.GetString(15296))
                    {
                        header = StringTable.GetString(20330);
                    }
                    break;
                // Here the key and the replacement are the same entry, 18552, so a match assigns
                // the very table string that was just compared. The returned value equals the
                // upper-cased input. Several cases below follow this same pattern.
                case 797844868u:
                    if (header == StringTable.GetString(18552))
                    {
                        header = StringTable.GetString(18552);
                    }
                    break;
                case 805405137u:
                    if (header == StringTable.GetString(16076))
                    {
                        header = StringTable.GetString(21190);
                    }
                    break;
                case 823144670u:
                    if (header == StringTable.GetString(16360))
                    {
                        header = StringTable.GetString(21514);
                    }
                    break;
                // Entry 18616 is both key and result, so for hash 825228468 a matching header
                // comes back as the upper-cased input.
                case 825228468u:
                    if (header == StringTable.GetString(18616))
                    {
                        header = StringTable.GetString(18616);
                    }
                    break;
                case 896926919u:
                    if (header == StringTable.GetString(16300))
                    {
                        header = StringTable.GetString(21444);
                    }
                    break;
                case 933387099u:
                    if (header == StringTable.GetString(14916))
                    {
                        header = StringTable.GetString(19992);
                    }
                    break;
                case 953121838u:
                    if (header == StringTable.GetString(18780))
                    {
                        header = StringTable.GetString(23964);
                    }
                    break;
                // For hash 972092850 a match returns entry 19318, the same string the header was
                // just found equal to.
                case 972092850u:
                    if (header == StringTable.GetString(19318))
                    {
                        header = StringTable.GetString(19318);
                    }
                    break;
                // Hashes 972092850 and 973612601 differ only slightly, yet they are separate
                // labels with separate keys. Nearby hash values carry no relation between their
                // keys.
                case 973612601u:
                    if (header == StringTable.GetString(19372))
                    {
                        header = StringTable.GetString(19372);
                    }
                    break;
                case 1034679750u:
                    if (header == StringTable.GetString(17538))
                    {
                        header = StringTable.GetString(22800);
                    }
                    break;
                case 1146378572u:
                    if (header == StringTable.GetString(15248))
                    {
                        header = StringTable.GetString(20278);
                    }
                    break;
                // Entry 19194 maps to itself, so for this key the result is the same as the
                // no-match case, the upper-cased header.
                case 1205579941u:
                    if (header == StringTable.GetString(19194))
                    {
                        header = StringTable.GetString(19194);
                    }
                    break;
                case 1222846015u:
                    if (header == StringTable.GetString(16208))
                    {
                        header = StringTable.GetString(21340);
                    }
                    break;
                case 1226085374u:
                    if (header == StringTable.GetString(16514))
                    {
                        header = StringTable.GetString(21692);
                    }
                    break;
                case 1254910393u:
                    if (header == StringTable.GetString(15744))
                    {
                        header = StringTable.GetString(20822);
                    }
                    break;
                case 1275239499u:
                    if (header == StringTable.GetString(17294))
                    {
                        header = StringTable.GetString(22566);
                    }
                    break;
                // Self-mapping case: for hash 1306169695, entry 18908 is both compared and
                // returned.
                case 1306169695u:
                    if (header == StringTable.GetString(18908))
                    {
                        header = StringTable.GetString(18908);
                    }
                    break;
                case 1361893923u:
                    if (header == StringTable.GetString(17086))
                    {
                        header = StringTable.GetString(22334);
                    }
                    break;
                case 1371220719u:
                    if (header == StringTable.GetString(18638))
                    {
                        header = StringTable.GetString(23810);
                    }
                    break;
                case 1378427202u:
                    if (header == StringTable.GetString(14870))
                    {
                        header = StringTable.GetString(19944);
                    }
                    break;
                case 1384712732u:
                    if (header == StringTable.GetString(18018))
                    {
                        header = StringTable.GetString(23322);
                    }
                    break;
                case 1441868364u:
                    if (header == StringTable.GetString(14600))
                    {
                        header = StringTable.GetString(19652);
                    }
                    break;
                case 1451790417u:
                    if (header == StringTable.GetString(19338))
                    {
                        header = StringTable.GetString(24500);
                    }
                    break;
                case 1481209906u:
                    if (header == StringTable.GetString(15134))
                    {
                        header = StringTable.GetString(20180);
                    }
                    break;
                case 1487775696u:
                    if (header == StringTable.GetString(17890))
                    {
                        header = StringTable.GetString(23186);
                    }
                    break;
                case 1532278833u:
                    if (header == StringTable.GetString(14652))
                    {
                        header = StringTable.GetString(19710);
                    }
                    break;
                case 1567198475u:
                    if (header == StringTable.GetString(18168))
                    {
                        header = StringTable.GetString(23454);
                    }
                    break;
                case 1589217067u:
                    if (header == StringTable.GetString(17728))
                    {
                        header = StringTable.GetString(23012);
                    }
                    break;
                case 1637993776u:
                    if (header == StringTable.GetString(19092))
                    {
                        header = StringTable.GetString(24276);
                    }
                    break;
                case 1681717688u:
                    if (header == StringTable.GetString(17830))
                    {
                        header = StringTable.GetString(23122);
                    }
                    break;
                // Worked trace: a header hashing to 1732825627 is compared with entry 14394. On a
                // match the result is entry 19430, otherwise the upper-cased input.
                case 1732825627u:
                    if (header == StringTable.GetString(14394))
                    {
                        header = StringTable.GetString(19430);
                    }
                    break;
                case 1735107123u:
                    if (header == StringTable.GetString(18364))
                    {
                        header = StringTable.GetString(23578);
                    }
                    break;
                case 1793778423u:
                    if (header == StringTable.GetString(18822))
                    {
                        header = StringTable.GetString(24008);
                    }
                    break;
                case 1832099270u:
                    if (header == StringTable.GetString(16810))
                    {
                        header = StringTable.GetString(22022);
                    }
                    break;
                case 1917145452u:
                    if (header == StringTable.GetString(17214))
                    {
                        header = StringTable.GetString(22480);
                    }
                    break;
                // Entry 15004 is both key and result here. A match changes nothing beyond the
                // upper-casing already done.
                case 1937296589u:
                    if (header == StringTable.GetString(15004))
                    {
                        header = StringTable.GetString(15004);
                    }
                    break;
                // Labels 1937296589 and 1937542026 sit next to each other but are distinct. A
                // header hashing to either reaches only its own key, entry 15004 above or entry
                // 15086 here.
                case 1937542026u:
                    if (header == StringTable.GetString(15086))
                    {
                        header = StringTable.GetString(20128);
                    }
                    break;
                case 1945180389u:
                    if (header == StringTable.GetString(14444))
                    {
                        header = StringTable.GetString(19484);
                    }
                    break;
                // Entry 15192 maps to itself, so a header equal to it is returned as its
                // upper-cased form.
                case 1984065074u:
                    if (header == StringTable.GetString(15192))
                    {
                        header = StringTable.GetString(15192);
                    }
                    break;
                case 2062806671u:
                    if (header == StringTable.GetString(17698))
                    {
                        header = StringTable.GetString(22980);
                    }
                    break;
                case 2110626912u:
                    if (header == StringTable.GetString(17142))
                    {
                        header = StringTable.GetString(22398);
                    }
                    break;
                // From this label on, the values exceed int.MaxValue (2147483647). That is why the
                // labels are written as unsigned literals with the u suffix.
                case 2162380018u:
                    if (header == StringTable.GetString(14538))
                    {
                        header = StringTable.GetString(19586);
                    }
                    break;
                case 2207819918u:
                    if (header == StringTable.GetString(16264))
                    {
                        header = StringTable.GetString(21404);
                    }
                    break;
                case 2208398186u:
                    if (header == StringTable.GetString(16782))
                    {
                        header = StringTable.GetString(21990);
                    }
                    break;
                case 2216614965u:
                    if (header == StringTable.GetString(17022))
                    {
                        header = StringTable.GetString(22260);
                    }
                    break;
                case 2254975484u:
                    if (header == StringTable.GetString(18390))
                    {
                        header = StringTable.GetString(23606);
                    }
                    break;
                case 2314220816u:
                    if (header == StringTable.GetString(15394))
                    {
                        header = StringTable.GetString(20436);
                    }
                    break;
                // Entry 18418 is both the compared key and the assigned result for hash
                // 2332917585.
                case 2332917585u:
                    if (header == StringTable.GetString(18418))
                    {
                        header = StringTable.GetString(18418);
                    }
                    break;
                case 2361656616u:
                    if (header == StringTable.GetString(17382))
                    {
                        header = StringTable.GetString(22660);
                    }
                    break;
                case 2371639486u:
                    if (header == StringTable.GetString(16420))
                    {
                        header = StringTable.GetString(21584);
                    }
                    break;
                case 2380557310u:
                    if (header == StringTable.GetString(18096))
                    {
                        header = StringTable.GetString(23376);
                    }
                    break;
                case 2401990538u:
                    if (header == StringTable.GetString(18314))
                    {
                        header = StringTable.GetString(23524);
                    }
                    break;
                case 2447745615u:
                    if (header == StringTable.GetString(16102))
                    {
                        header = StringTable.GetString(21220);
                    }
                    break;
                case 2499534013u:
                    if (header == StringTable.GetString(15644))
                    {
                        header = StringTable.GetString(20714);
                    }
                    break;
                case 2506442532u:
                    if (header == StringTable.GetString(17328))
                    {
                        header = StringTable.GetString(22602);
                    }
                    break;
                case 2551242259u:
                    if (header == StringTable.GetString(16030))
                    {
                        header = StringTable.GetString(21140);
                    }
                    break;
                // For hash 2624407389, entry 18502 maps to itself, so the result equals the
                // upper-cased header whether or not it matches.
                case 2624407389u:
                    if (header == StringTable.GetString(18502))
                    {
                        header = StringTable.GetString(18502);
                    }
                    break;
                case 2744194612u:
                    if (header == StringTable.GetString(18676))
                    {
                        header = StringTable.GetString(23850);
                    }
                    break;
                case 2793644400u:
                    if (header == StringTable.GetString(15894))
                    {
                        header = StringTable.GetString(20988);
                    }
                    break;
                // Entry 18242 maps to itself. A match leaves the returned value equal to the
                // upper-cased header.
                case 2826545813u:
                    if (header == StringTable.GetString(18242))
                    {
                        header = StringTable.GetString(18242);
                    }
                    break;
                // For a hash of 2895529481 the candidate key is entry 18568, and a match yields
                // entry 23758.
                case 2895529481u:
                    if (header == StringTable.GetString(18568))
                    {
                        header = StringTable.GetString(23758);
                    }
                    break;
                case 2898903638u:
                    if (header == StringTable.GetString(16962))
                    {
                        header = StringTable.GetString(22190);
                    }
                    break;
                case 2899986594u:
                    if (header == StringTable.GetString(15996))
                    {
                        header = StringTable.GetString(21102);
                    }
                    break;
                case 2993959425u:
                    if (header == StringTable.GetString(16614))
                    {
                        header = StringTable.GetString(21806);
                    }
                    break;
                case 3039566149u:
                    if (header == StringTable.GetString(17798))
                    {
                        header = StringTable.GetString(23088);
                    }
                    break;
                case 3045351932u:
                    if (header == StringTable.GetString(18866))
                    {
                        header = StringTable.GetString(24054);
                    }
                    break;
                case 3056886094u:
                    if (header == StringTable.GetString(17474))
                    {
                        header = StringTable.GetString(22732);
                    }
                    break;
                case 3091933944u:
                    if (header == StringTable.GetString(17434))
                    {
                        header = StringTable.GetString(22690);
                    }
                    break;
                case 3180625565u:
                    if (header == StringTable.GetString(17594))
                    {
                        header = StringTable.GetString(22860);
                    }
                    break;
                case 3194928927u:
                    if (header == StringTable.GetString(15348))
                    {
                        header = StringTable.GetString(20388);
                    }
                    break;
                case 3200861005u:
                    if (header == StringTable.GetString(17864))
                    {
                        header = StringTable.GetString(23158);
                    }
                    break;
                case 3256823150u:
                    if (header == StringTable.GetString(18518))
                    {
                        header = StringTable.GetString(23720);
                    }
                    break;
                // Self-mapping case: entry 17410 is both key and result for hash 3318145605.
                case 3318145605u:
                    if (header == StringTable.GetString(17410))
                    {
                        header = StringTable.GetString(17410);
                    }
                    break;
                case 3377056609u:
                    if (header == StringTable.GetString(16900))
                    {
                        header = StringTable.GetString(22122);
                    }
                    break;
                case 3386074240u:
                    if (header == StringTable.GetString(16840))
                    {
                        header = StringTable.GetString(22054);
                    }
                    break;
                case 3446286839u:
                    if (header == StringTable.GetString(18928))
                    {
                        header = StringTable.GetString(24098);
                    }
                    break;
                case 3454251942u:
                    if (header == StringTable.GetString(17652))
                    {
                        header = StringTable.GetString(22926);
                    }
                    break;
                case 3476134268u:
                    if (header == StringTable.GetString(14702))
                    {
                        header = StringTable.GetString(19766);
                    }
                    break;
                case 3496503124u:
                    if (header == StringTable.GetString(16578))
                    {
                        header = StringTable.GetString(21766);
                    }
                    break;
                case 3516442865u:
                    if (header == StringTable.GetString(17986))
                    {
                        header = StringTable.GetString(23288);
                    }
                    break;
                // For hash 3586050013, entry 18046 is compared and, on a match, assigned back
                // unchanged.
                case 3586050013u:
                    if (header == StringTable.GetString(18046))
                    {
                        header = StringTable.GetString(18046);
                    }
                    break;
                case 3597793302u:
                    if (header == StringTable.GetString(15780))
                    {
                        header = StringTable.GetString(20862);
                    }
                    break;
                // Worked trace: hash 3608518382 leads to one comparison with entry 18998. Only
                // equality swaps in entry 24174, and a near miss such as an extra trailing space
                // keeps the upper-cased input.
                case 3608518382u:
                    if (header == StringTable.GetString(18998))
                    {
                        header = StringTable.GetString(24174);
                    }
                    break;
                case 3625012827u:
                    if (header == StringTable.GetString(18430))
                    {
                        header = StringTable.GetString(23636);
                    }
                    break;
                case 3626777773u:
                    if (header == StringTable.GetString(16454))
                    {
                        header = StringTable.GetString(21622);
                    }
                    break;
                case 3637667514u:
                    if (header == StringTable.GetString(18464))
                    {
                        header = StringTable.GetString(23676);
                    }
                    break;
                case 3666026146u:
                    if (header == StringTable.GetString(15708))
                    {
                        header = StringTable.GetString(20784);
                    }
                    break;
                // Entry 18192 maps to itself, so for hash 3702291244 the output is the upper-cased
                // header either way.
                case 3702291244u:
                    if (header == StringTable.GetString(18192))
                    {
                        header = StringTable.GetString(18192);
                    }
                    break;
                case 3713915245u:
                    if (header == StringTable.GetString(16674))
                    {
                        header = StringTable.GetString(21870);
                    }
                    break;
                case 3715336763u:
                    if (header == StringTable.GetString(16928))
                    {
                        header = StringTable.GetString(22152);
                    }
                    break;
                case 3749765015u:
                    if (header == StringTable.GetString(15844))
                    {
                        header = StringTable.GetString(20934);
                    }
                    break;
                // Entry 18258 is both key and result for hash 3792880932.
                case 3792880932u:
                    if (header == StringTable.GetString(18258))
                    {
                        header = StringTable.GetString(18258);
                    }
                    break;
                case 3804444453u:
                    if (header == StringTable.GetString(19128))
                    {
                        header = StringTable.GetString(24314);
                    }
                    break;
                case 3833972028u:
                    if (header == StringTable.GetString(18272))
                    {
                        header = StringTable.GetString(23480);
                    }
                    break;
                case 3839499255u:
                    if (header == StringTable.GetString(18074))
                    {
                        header = StringTable.GetString(23352);
                    }
                    break;
                case 3863133105u:
                    if (header == StringTable.GetString(15594))
                    {
                        header = StringTable.GetString(20656);
                    }
                    break;
                case 3898195176u:
                    if (header == StringTable.GetString(17778))
                    {
                        header = StringTable.GetString(23066);
                    }
                    break;
                case 3907201785u:
                    if (header == StringTable.GetString(18740))
                    {
                        header = StringTable.GetString(23922);
                    }
                    break;
                case 3948886547u:
                    if (header == StringTable.GetString(14740))
                    {
                        header = StringTable.GetString(19806);
                    }
                    break;
                case 3967467180u:
                    if (header == StringTable.GetString(14574))
                    {
                        header = StringTable.GetString(19624);
                    }
                    break;
                case 3976590031u:
                    if (header == StringTable.GetString(14828))
                    {
                        header = StringTable.GetString(19900);
                    }
                    break;
                case 3991992989u:
                    if (header == StringTable.GetString(19160))
                    {
                        header = StringTable.GetString(24348);
                    }
                    break;
                case 4146930227u:
                    if (header == StringTable.GetString(17242))
                    {
                        header = StringTable.GetString(22510);
                    }
                    break;
                case 4200585412u:
                    if (header == StringTable.GetString(14958))
                    {
                        header = StringTable.GetString(20036);
                    }
                    break;
                // This highest label, 4280968979, is handled like every other case: one comparison
                // with entry 14508 and, on success, entry 19554 as the result.
                case 4280968979u:
                    if (header == StringTable.GetString(14508))
                    {
                        header = StringTable.GetString(19554);
                    }
                    break;
            }
            // The header is either the replacement chosen by the matching case or the upper-cased
            // input left by the default or a failed comparison. No path returns the caller's
            // original casing.
            return header;
        }
    }
}
