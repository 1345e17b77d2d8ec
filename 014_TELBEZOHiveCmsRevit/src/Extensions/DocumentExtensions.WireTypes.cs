/*
 * Copies a wire type, with the wire material setup it depends on, from one Revit document into
 * another, and also offers collector queries for detail component types, some system element types
 * and materials of one name. CopyWireType drives the copy: it records the source material's
 * ratings with their insulation types and wire sizes in dictionaries keyed by rating name, and
 * makes sure the target has a material of the same name. It then trims and refills that material's
 * ratings, insulation types, sizes and ground conductor sizes, and finally creates the wire type
 * through ElectricalSetting.AddWireType. AddWireType, AddWireMaterialType,
 * RemoveGroundConductorSizes, RemoveTemperatureRatings and CopyInsulationTypes each open a
 * SubTransaction, so a Revit Transaction must already be open on the target document, and a
 * failure inside one of them rolls back only that step's changes. The material is looked up again
 * by name at each step rather than held as one reference.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using TELBEZO.Hive.Cms.Revit.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
	internal static partial class DocumentExtensions
	{
		/// <summary>
		/// Returns the element types, not placed instances, in the Detail Components category whose
		/// class is FamilySymbol or FilledRegionType.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static IEnumerable<Element> GetDetailComponentTypes(
			this Document document
		)
		{
			ThrowIfNullOrDisposed(
				document
			);
			// Detail component types include both family symbols and filled region types. The false
			// flag is the inverted-filter argument of ElementMulticlassFilter, so this passes
			// elements whose class is either of the two.
			ElementCategoryFilter filterCategory = new ElementCategoryFilter(
				BuiltInCategory.OST_DetailComponents
			);
			// An element passes only if it matches both the class filter and the category filter.
			LogicalAndFilter logicalAndFilter = new LogicalAndFilter(
				new ElementMulticlassFilter(
					new List<Type>()
					{
						typeof(FamilySymbol),
						typeof(FilledRegionType),
					},
					false
				),
				filterCategory
			);
			FilteredElementCollector collector = new FilteredElementCollector(document);
			collector.WherePasses(logicalAndFilter);
			// The collector is returned without being copied to a list, so the query runs while
			// the caller enumerates it, and the document must still be open at that time.
			return collector.WhereElementIsElementType();
		}

		/// <summary>
		/// Returns the element types that belong to any one of the six listed categories.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static IEnumerable<Element> GetSystemElementTypes(
			this Document document
		)
		{
			ThrowIfNullOrDisposed(
				document
			);
			// Two entries are raw negative integers cast to BuiltInCategory. The filter matches
			// them in the same way as the named entries.
			ElementMulticategoryFilter elementMulticategoryFilter =
				new ElementMulticategoryFilter(
					new List<BuiltInCategory>()
					{
						BuiltInCategory.OST_Ramps,
						BuiltInCategory.OST_StructuralColumns,
						(BuiltInCategory)(-2001393),
						(BuiltInCategory)(-2000181),
						BuiltInCategory.OST_DuctSystem,
						BuiltInCategory.OST_PipingSystem,
					}
				);
			FilteredElementCollector collector = new FilteredElementCollector(document);
			collector.WherePasses(elementMulticategoryFilter);
			return collector.WhereElementIsElementType();
		}

		/// <summary>
		/// Returns every Material in the document whose Name equals one resource string. The result
		/// is a materialized list, so it is safe to enumerate more than once.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		internal static IEnumerable<Element> GetNamedMaterials(
			this Document document
		)
		{
			FilteredElementCollector collector =
				new FilteredElementCollector(document);
			IList<Material> materials =
				collector
					.OfClass(typeof(Material))
					.Cast<Material>()
					.Where(m => m.Name.Equals(
							Resources.GOANEGEGNHBJFHDHNHKNCLBIOEHDCEPFODPA
							))
					.ToList();
			if (materials == null)
			{
				return new List<Element>();
			}
			return materials;
		}

		/// <summary>
		/// Returns true when the two elements' rendering assets are equal under Asset.Equals, and
		/// false otherwise. The flag holds the negation, so its branches are the reverse of the
		/// result.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static bool AppearanceAssetsMatch(
			AppearanceAssetElement materialAppearanceAssetElement,
			AppearanceAssetElement foundAppearanceAssetElement
		)
		{
			Autodesk.Revit.DB.Visual.Asset renderingAppearanceAsset =
				materialAppearanceAssetElement.GetRenderingAsset();
			Autodesk.Revit.DB.Visual.Asset renderingAppearanceAsset2 =
				foundAppearanceAssetElement.GetRenderingAsset();
			bool flag = !renderingAppearanceAsset.Equals(
				renderingAppearanceAsset2
			);
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Creates in targetDoc a wire type that matches inputWire and returns its id, or
		/// ElementId.InvalidElementId when creation fails. The material, rating, insulation and
		/// size steps that come first must run in this order, because each lookup further down
		/// reads the target state that the earlier steps leave behind.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static ElementId CopyWireType(
			Document sourceDoc,
			Document targetDoc,
			WireType inputWire,
			CopyPasteOptions copyPasteOptions
		)
		{
			Log(Resources.BLHDBNFHADGOJHBPDHDHPNELNFAOIKEBNCIL);
			// The three arguments are checked before anything is logged as changed or written, so
			// a null argument leaves targetDoc untouched.
			bool flag = sourceDoc == null;
			if (flag)
			{
				throw new ArgumentNullException(Resources.KJDHBKJGJPAMIDMMPPCLDBDBJILOJKPOMDEO);
			}
			bool flag2 = targetDoc == null;
			if (flag2)
			{
				throw new ArgumentNullException(Resources.CMKIDLAFFFOADLFEKFGFJJCAIOCDFLBNANPG);
			}
			bool flag3 = inputWire == null;
			if (flag3)
			{
				throw new ArgumentNullException(Resources.OIKHCMMANLLGMBCOFMIIDPIFIKFIBFEBNEED);
			}
			InsulationType insulationType = null;
			// The conduit type is resolved in the target before any change is made, and it is
			// passed unchanged to AddWireType at the end.
			WireConduitType wireConduitType =
				GetWireConduitTypeForWire(
					targetDoc,
					inputWire
				);
			TemperatureRatingType tr = null;
			WireSize wireSize = null;
			Dictionary<string, string> dictionary =
				new Dictionary<string, string>();
			Dictionary<string, string> dictionary2 =
				new Dictionary<string, string>();
			// The material name is the only key shared by both documents. Every lookup below finds
			// the material by this name in the source or in the target.
			string name = inputWire.WireMaterial.Name;
			// These snapshots of the source are taken before the target is changed. Each maps a
			// rating name to a separator-joined list of names (insulation types) or sizes (wire
			// sizes).
			dictionary = GetInsulationTypesByRating(sourceDoc, name);
			dictionary2 = GetWireSizesByRating(sourceDoc, name);
			// The return value is ignored. If the add throws, AddWireMaterialType logs the error
			// and rolls it back, and the sequence goes on with whatever material of this name the
			// target already has.
			AddWireMaterialType(targetDoc, name);
			RemoveGroundConductorSizes(targetDoc, name);
			// A target rating is kept when its name is a key in the source insulation snapshot.
			// Other removable ratings that are not in use are deleted before the source ratings
			// are copied in.
			RemoveTemperatureRatings(targetDoc, name, dictionary);
			CopyTemperatureRatings(
				sourceDoc,
				targetDoc,
				inputWire,
				name
			);
			// The rating is resolved in the target after the copy, by the name of the input wire's
			// rating. Its Name and the object itself feed the insulation, size and AddWireType
			// calls below.
			tr = FindTemperatureRating(
				targetDoc,
				name,
				inputWire.TemperatureRating.Name
			);
			CopyInsulationTypes(
				sourceDoc,
				targetDoc,
				name
			);
			AddInsulationTypes(
				targetDoc,
				name,
				dictionary
			);
			RemoveWireSizes(
				targetDoc,
				name
			);
			// Logs the material between steps so that the log shows its state before and after the
			// insulation and wire size changes.
			LogWireMaterial(
				targetDoc,
				name
			);
			RemoveInsulationTypes(
				targetDoc,
				name,
				dictionary
			);
			ManageWireMaterial(
				sourceDoc,
				targetDoc,
				inputWire,
				name
			);
			// The insulation type is resolved only after ManageWireMaterial has run, so the lookup
			// sees the target's final ratings.
			insulationType = GetInsulationType(
				targetDoc,
				name,
				tr.Name,
				inputWire.Insulation.Name
			);
			// The wire size is found from the resolved target rating and the input wire's MaxSize.
			wireSize = GetProjectWireSize(
				targetDoc,
				name,
				tr,
				inputWire.MaxSize
			);
			LogWireMaterial(
				targetDoc,
				name
			);
			// The three resolved parts are logged just before the wire type is created from them.
			Log(
				Resources.BIPJLHPOIKCMFPDAOAKABFFGBFLKNMLKBABM + tr.Name
			);
			Log(
				Resources.PCJPOBHPKBKPHHNHBDBLOJDFIOGLHCCDHIPK + wireSize.Size
			);
			Log(
				Resources.MBGLPPAGGEIMPGEDKGOJIPACKKPBICFIGAPL + insulationType.Name
			);
			// If AddWireType fails, its subtransaction rolls back and it returns null, and an
			// invalid element id is returned at the end.
			WireType wire = AddWireType(
				targetDoc,
				inputWire,
				GetWireMaterialType(
					targetDoc,
					name
				),
				insulationType,
				tr,
				wireSize,
				wireConduitType
			);
			// The insulation types from the source snapshot are applied again after the wire type
			// exists.
			AddInsulationTypes(
				targetDoc,
				name,
				dictionary
			);
			LogWireMaterial(
				targetDoc,
				name
			);
			// Ground conductor sizes are handled after creation, and the first call stripped them
			// from the target material.
			ManageGroundConductorSize(
				sourceDoc,
				targetDoc,
				name
			);
			// These calls receive the source wire size snapshot, keyed by rating name.
			RemoveWireSizes(
				targetDoc,
				name,
				dictionary2
			);
			RemoveWireSizes(
				targetDoc,
				name,
				dictionary2
			);
			Log(
				Resources.LNLBNKBDKBJKNMFHDDAHMHEKCBBDEFHDBMCM
			);
			Log(
				Resources.LMJCFKIGLLDOIDKBCJGDEHNFHCBIEKKDFEDL
			);
			// wire is null when AddWireType caught an exception, and the caller then gets
			// InvalidElementId instead of an exception.
			return wire != null ? wire.Id : ElementId.InvalidElementId;
		}

		/// <summary>
		/// Maps each rating name of the named material in document to its insulation type names.
		/// Each name is followed by a resource separator S, and the list starts with S as well.
		/// Example: rating "R1" with types "A" and "B" gives "R1" → S+"A"+S+"B"+S. A missing
		/// material gives an empty dictionary, and two ratings with the same name make
		/// Dictionary.Add throw ArgumentException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static Dictionary<string, string> GetInsulationTypesByRating(
			Document document,
			string wireMaterialTypeName
		)
		{
			Dictionary<string, string> dictionary =
				new Dictionary<string, string>();
			WireMaterialType wireMaterialType =
				GetWireMaterialType(
					document,
					wireMaterialTypeName
				);
			bool flag = wireMaterialType != null;
			if (flag)
			{
				foreach (
					TemperatureRatingType temperatureRatingType in wireMaterialType.TemperatureRatings
				)
				{
					string text = Resources.JJEJNMGPGBCPFJHDKEOFCCNGCGBFONPADEBC;
					foreach (
						InsulationType insulationType in temperatureRatingType.InsulationTypes
					)
					{
						text = text + insulationType.Name + Resources.JJEJNMGPGBCPFJHDKEOFCCNGCGBFONPADEBC;
					}
					dictionary.Add(temperatureRatingType.Name, text);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Builds the same kind of map as GetInsulationTypesByRating, but from each rating's
		/// WireSize.Size values. Example: sizes "14" and "12" give S+"14"+S+"12"+S. Each entry is
		/// also logged as it is added.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static Dictionary<string, string> GetWireSizesByRating(
			Document document,
			string wireMaterialTypeName
		)
		{
			Log(Resources.AHAECJLEBHNDKCEJENNFOBKAGBMNJKMIJDMJ);
			Dictionary<string, string> dictionary =
				new Dictionary<string, string>();
			WireMaterialType wireMaterialType =
				GetWireMaterialType(
					document,
					wireMaterialTypeName
				);
			bool flag = wireMaterialType != null;
			if (flag)
			{
				foreach (
					TemperatureRatingType temperatureRatingType in wireMaterialType.TemperatureRatings
				)
				{
					string text = Resources.JJEJNMGPGBCPFJHDKEOFCCNGCGBFONPADEBC;
					foreach (
						WireSize wireSize in temperatureRatingType.WireSizes
					)
					{
						text = text + wireSize.Size + Resources.JJEJNMGPGBCPFJHDKEOFCCNGCGBFONPADEBC;
					}
					dictionary.Add(temperatureRatingType.Name, text);
					Log(
						Resources.GFCKANJPOFNAPKFHHIELAHLLHFHDECGOIHCO + temperatureRatingType.Name + Resources.JLIPBPGDEDHHCNJDIEKEFAFCDJCIPLEFGANE + text
					);
				}
			}
			Log(Resources.NIDJGKPJPFLCPAGCJLCPCJLMCBKPCFDCKDLG);
			return dictionary;
		}

		/// <summary>
		/// Returns the first rating of the named material whose Name equals
		/// temperatureRatingTypeName exactly. It returns null when the material or the rating is
		/// absent.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static TemperatureRatingType FindTemperatureRating(
			Document document,
			string wireMaterialTypeName,
			string temperatureRatingTypeName
		)
		{
			TemperatureRatingType temperatureRatingType = null;
			WireMaterialType wireMaterialType =
				GetWireMaterialType(
					document,
					wireMaterialTypeName
				);
			bool flag = wireMaterialType != null;
			if (flag)
			{
				foreach (
					TemperatureRatingType temperatureRatingType2 in wireMaterialType.TemperatureRatings
				)
				{
					bool flag2 = temperatureRatingType2.Name == temperatureRatingTypeName;
					if (flag2)
					{
						temperatureRatingType = temperatureRatingType2;
						break;
					}
				}
			}
			return temperatureRatingType;
		}

		/// <summary>
		/// Hands every rating of the source material, one at a time, to SafeAddTempType together
		/// with the wire. If the source has no material of that name, nothing happens.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static void CopyTemperatureRatings(
			Document sourceDoc,
			Document targetDoc,
			WireType wire,
			string wireMaterialTypeName
		)
		{
			WireMaterialType wireMaterialType =
				GetWireMaterialType(
					sourceDoc,
					wireMaterialTypeName
				);
			bool flag = wireMaterialType != null;
			if (flag)
			{
				foreach (
					TemperatureRatingType tr in wireMaterialType.TemperatureRatings
				)
				{
					SafeAddTempType(
						sourceDoc,
						targetDoc,
						wire,
						wireMaterialTypeName,
						tr
					);
				}
			}
		}

		/// <summary>
		/// Scans every wire material type without breaking on a match, so when two materials share
		/// a name the one that comes last is returned. It returns null when there is no match.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static WireMaterialType GetWireMaterialType(Document document, string name)
		{
			WireMaterialType wireMaterialType = null;
			foreach (
				WireMaterialType wireMaterialType2 in document.Settings.ElectricalSetting.WireMaterialTypes
			)
			{
				bool flag = wireMaterialType2.Name == name;
				if (flag)
				{
					wireMaterialType = wireMaterialType2;
				}
			}
			return wireMaterialType;
		}

		/// <summary>
		/// Creates the wire type in targetDoc. The name and neutral settings come from the source
		/// wire, and the material, rating, insulation, size and conduit type come from the target.
		/// Any exception is logged, the SubTransaction is rolled back, and the method returns null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static WireType AddWireType(
			Document targetDoc,
			WireType wire,
			WireMaterialType wmt,
			InsulationType insulationType,
			TemperatureRatingType tr,
			WireSize wireSize,
			WireConduitType wireConduitType
		)
		{
			Log(Resources.HIMMAGHIMDBFKIHBBFNDPAPLBGDIJFALBPL);
			WireType result = null;
			using (SubTransaction subTransaction = new SubTransaction(targetDoc))
			{
				try
				{
					subTransaction.Start();
					result =
						targetDoc.Settings.ElectricalSetting.AddWireType(
							wire.Name,
							wmt,
							tr,
							insulationType,
							wireSize,
							wire.NeutralMultiplier,
							wire.NeutralRequired,
							wire.NeutralMode,
							wireConduitType
						);
					// Logged before Commit, so this line shows up even in the unusual case where
					// Commit itself throws and the change is rolled back.
					Log(Resources.IBIJBOJOKIIEABDINPIJIELMJNNCGHBGONNL + wire.Name);
					subTransaction.Commit();
				}
				catch (Exception ex)
				{
					Log(Resources.JBFBOOFAFENJGIMJAEIMIPNHFMPOMHPOFGEL);
					Log(ex.Message ?? Resources.CKHBMONHIEAAHMLLFIFEGCBCKPBPJNNFFNPM);
					subTransaction.RollBack();
				}
			}
			Log(Resources.JDMOKGKKLBDLLFCMLJDLMIDGMKFMOGPIHMGO);
			Log(Resources.LMJCFKIGLLDOIDKBCJGDEHNFHCBIEKKDFEDL);
			return result;
		}

		/// <summary>
		/// Adds a material named name, using the first wire material type that the target's
		/// iterator yields as the base for the new one. The loop breaks after one pass. If the
		/// target has no materials, nothing is added, the SubTransaction still commits, and null is
		/// returned. On an exception the changes are rolled back and null is returned.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static WireMaterialType AddWireMaterialType(
			Document document,
			string name
		)
		{
			Log(Resources.EPKADKOKDMKHOJEMHJIJPAOAGNOLPPFEEPLA);
			WireMaterialType result = null;
			using (SubTransaction subTransaction = new SubTransaction(document))
			{
				try
				{
					subTransaction.Start();
					ElectricalSetting electricalSetting =
						document.Settings.ElectricalSetting;
					WireMaterialTypeSetIterator wireMaterialTypeSetIterator =
						electricalSetting.WireMaterialTypes.ForwardIterator();
					while (wireMaterialTypeSetIterator.MoveNext())
					{
						WireMaterialType wireMaterialType =
							(WireMaterialType)wireMaterialTypeSetIterator.Current;
						result =
							electricalSetting.AddWireMaterialType(
								name,
								wireMaterialType
							);
						break;
					}
					subTransaction.Commit();
				}
				catch (Exception ex)
				{
					Log(Resources.LAADGEPAPFFDDMCOOLBFHCIGFAHFABNPBIOD);
					Log(ex.Message ?? Resources.CKHBMONHIEAAHMLLFIFEGCBCKPBPJNNFFNPM);
					subTransaction.RollBack();
				}
			}
			Log(Resources.AKKDLEHCLFKIFDAKPEAECANKDBINLEJFLFEB);
			Log(Resources.LMJCFKIGLLDOIDKBCJGDEHNFHCBIEKKDFEDL);
			return result;
		}

		/// <summary>
		/// Removes every ground conductor size from the named material, walking with a reverse
		/// iterator. A size that cannot be removed is logged with its ampacity and skipped. If the
		/// material is missing, the exception it causes is caught by the outer handler and rolled
		/// back.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static void RemoveGroundConductorSizes(Document document, string name)
		{
			Log(Resources.DKGLIHKCCBMHLODMDGABKHLBJHNIIJCKHLKL);
			WireMaterialType wireMaterialType = GetWireMaterialType(
				document,
				name
			);
			using (SubTransaction subTransaction = new SubTransaction(document))
			{
				try
				{
					subTransaction.Start();
					GroundConductorSizeSetIterator groundConductorSizeSetIterator =
						wireMaterialType.GroundConductorSizes.ReverseIterator();
					while (groundConductorSizeSetIterator.MoveNext())
					{
						GroundConductorSize groundConductorSize =
							(GroundConductorSize)groundConductorSizeSetIterator.Current;
						try
						{
							Log(
								string.Format(
									Resources.ICADFOOGLEJMDGOAJCECPJGOPLHJNFHLHGBF,
									(object)groundConductorSize.Ampacity
								)
							);
							wireMaterialType.RemoveGroundConductorSize(
								groundConductorSize
							);
						}
						catch (Exception)
						{
							Log(
								string.Format(
									Resources.FBAMHCFGENIAJGAPPKPJDIGCBIMLMKJAHHKB,
									(object)groundConductorSize.Ampacity
								)
							);
						}
					}
					subTransaction.Commit();
				}
				catch (Exception ex)
				{
					Log(Resources.GIMNJHCDONEECMBMNSFOENVUEAMBOECCLFRT);
					Log(ex.Message ?? Resources.CKHBMONHIEAAHMLLFIFEGCBCKPBPJNNFFNPM);
					subTransaction.RollBack();
				}
			}
			Log(Resources.UUQONJAKNHDMXKOOMRCQCVSAAVUBQXWLX);
			Log(Resources.LMJCFKIGLLDOIDKBCJGDEHNFHCBIEKKDFEDL);
		}

		/// <summary>
		/// Clears nonzero correction factors from each rating of the named material. It then
		/// deletes each rating that can be deleted, is not in use, and whose name is not a key in
		/// nameFromIabcNameToWireSizes. Errors are caught at the level of each factor, each rating
		/// and the whole call, and the SubTransaction commits unless the outer handler runs.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static void RemoveTemperatureRatings(
			Document document,
			string name,
			Dictionary<string, string> nameFromIabcNameToWireSizes
		)
		{
			Log(Resources.PMBLFGLKPMKPFCJEAIJCPOGKLODFFFNIFMGA);
			using (SubTransaction subTransaction = new SubTransaction(document))
			{
				try
				{
					subTransaction.Start();
					WireMaterialType wireMaterialType = GetWireMaterialType(
						document,
						name
					);
					// The ratings are copied into a list with ToList, so the removals further down
					// do not change the collection being walked.
					foreach (
						TemperatureRatingType temperatureRatingType in wireMaterialType.TemperatureRatings.Cast<TemperatureRatingType>().ToList()
					)
					{
						try
						{
							foreach (
								CorrectionFactor item in temperatureRatingType.CorrectionFactors
							)
							{
								try
								{
									// A factor whose value is exactly 0.0 is left in place. Any
									// other value, negative ones included, is removed.
									bool flag = item.Factor != 0.0;
									if (flag)
									{
										Log(
											string.Format(
												Resources.IHAGAICCMNKGJHKFKCMIDGPCNAIPDIDHELBG,
												(object)temperatureRatingType.Name,
												(object)item.Factor
											)
										);
										temperatureRatingType.RemoveCorrectionFactor(
											item
										);
									}
								}
								catch
								{
									Log(Resources.EFIGJKJPBPLLOAKDALAELFJMEDCMCODCBKGE);
								}
							}
							// A rating that cannot be deleted is only logged. A rating that can be
							// deleted but is in use, or is named in the dictionary, is silently
							// kept.
							bool canBeDeleted = temperatureRatingType.CanBeDeleted;
							if (canBeDeleted)
							{
								bool flag2 =
									!temperatureRatingType.IsInUse
									&& !nameFromIabcNameToWireSizes.ContainsKey(
										temperatureRatingType.Name
									);
								if (flag2)
								{
									Log(Resources.MFPBFFHKLMNDJCPECOMCODABJJPFBEIAKKLE + temperatureRatingType.Name);
									// The loop walks a copy of TemperatureRatings, so removing
									// here does not break the enumeration. Any error is caught
									// per rating and logged.
									wireMaterialType.RemoveTemperatureRatingType(
										temperatureRatingType
									);
								}
							}
							else
							{
								Log(
									Resources.DIIIFJKLOBOOPDKMNMFGLIJIJBDDDEKOPCBD + temperatureRatingType.Name + Resources.ONOJMLIDOHBFGGBLNOBLHGBLKPGJEBHDOIAC
								);
							}
						}
						catch
						{
							Log(
								Resources.JOGODJFHOCPHKOLNCCPMEMKKGAOBMHOAOOAG + temperatureRatingType.Name
							);
						}
					}
					subTransaction.Commit();
				}
				catch (Exception ex)
				{
					Log(Resources.APMINMOMALNMAAAJPFPIKHHFNBLLGFCBPDFH);
					Log(ex.Message ?? Resources.CKHBMONHIEAAHMLLFIFEGCBCKPBPJNNFFNPM);
					subTransaction.RollBack();
				}
			}
			Log(Resources.NBKJAMEOAOLOLBNPHNOJNDANFEFOOEAIKFOK);
			Log(Resources.LMJCFKIGLLDOIDKBCJGDEHNFHCBIEKKDFEDL);
		}

		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static void CopyInsulationTypes(
			Document sourceDoc,
			Document targetDoc,
			string wireMaterialTypeName
		)
		{
			// Insulation types are matched by name: each source rating gives the target rating of
			// the same name the insulation types it does not list yet. Ratings the target lacks
			// are skipped, and nothing is removed.
			WireMaterialType wireMaterialType =
				GetWireMaterialType(
					sourceDoc,
					wireMaterialTypeName
				);
			// The target material must already exist. CopyTemperatureRatings and
			// AddWireMaterialType run earlier in CopyWireType for this reason.
			WireMaterialType wireMaterialTypeDst =
				GetWireMaterialType(
					targetDoc,
					wireMaterialTypeName
				);
			if (wireMaterialType == null || wireMaterialTypeDst == null)
			{
				return;
			}
			using (SubTransaction subTransaction = new SubTransaction(targetDoc))
			{
				try
				{
					subTransaction.Start();
					foreach (
						TemperatureRatingType temperatureRatingType in wireMaterialType.TemperatureRatings
					)
					{
						// TemperatureExists returns the target's matching rating, or null when the
						// target lacks it.
						TemperatureRatingType temperatureRatingTypeDst =
							wireMaterialTypeDst.TemperatureExists(temperatureRatingType);
						if (temperatureRatingTypeDst == null)
						{
							continue;
						}
						foreach (
							InsulationType insulationType in temperatureRatingType.InsulationTypes
						)
						{
							// One insulation type that cannot be added is logged and skipped.
							try
							{
								// Checking the name first avoids adding an insulation type the
								// target rating already lists. Running the copy a second time
								// therefore adds nothing new.
								if (!temperatureRatingTypeDst.IsInsulationInValidTypes(insulationType.Name))
								{
									temperatureRatingTypeDst.AddInsulationType(insulationType.Name);
								}
							}
							catch (Exception ex)
							{
								Log(ex.Message);
							}
						}
					}
					subTransaction.Commit();
				}
				catch (Exception ex)
				{
					// An error outside the per-insulation try block rolls back every insulation
					// type this call added, including those from earlier ratings.
					Log(ex.Message);
					subTransaction.RollBack();
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining
		)]
		static void LogWireMaterial(
			Document document,
			string wireMaterialTypeName
		)
		{
			// Writes the material's current ratings, with their insulation types and wire sizes,
			// to the log. It only reads, so it needs no transaction.
			WireMaterialType wireMaterialType =
				GetWireMaterialType(
					document,
					wireMaterialTypeName
				);
			// A missing material produces a single line, the name followed by ": -".
			if (wireMaterialType == null)
			{
				Log(wireMaterialTypeName + ": -");
				return;
			}
			foreach (
				TemperatureRatingType temperatureRatingType in wireMaterialType.TemperatureRatings
			)
			{
				// Each rating produces a line such as "Cu [R1] A, B | 14, 12". The insulation type
				// names come before the bar and the wire sizes after it.
				Log(
					wireMaterialTypeName + " [" + temperatureRatingType.Name + "] "
					+ string.Join(", ", temperatureRatingType.InsulationTypes.Cast<InsulationType>().Select(i => i.Name))
					+ " | "
					+ string.Join(", ", temperatureRatingType.WireSizes.Cast<WireSize>().Select(s => s.Size))
				);
			}
		}
	}
}
