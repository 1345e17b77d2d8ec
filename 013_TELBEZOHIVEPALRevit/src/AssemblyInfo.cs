using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Информация об этой сборке получена из атрибутов
[assembly: AssemblyTitle("TELBEZO.HIVE.PAL.Revit")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("TELBEZO.HIVE.PAL.Revit")]
[assembly: AssemblyCopyright("©  2022")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Параметр ComVisible со значением FALSE делает типы в сборке невидимыми
// для COM-компонентов.  Если необходимо обратиться к типу в этой сборке через
// COM, задайте атрибуту ComVisible значение TRUE для этого типа.
[assembly: ComVisible(true)]

// Следующий GUID служит для идентификации библиотеки типов, если этот проект будет видимым для COM
[assembly: Guid("d06e2458-9ccc-4a2b-8d5d-0e643f8861ca")]

// Сведения о версии сборки состоят из следующих четырех значений:
//
//      Основной номер версии
//      Дополнительный номер версии
//      Номер сборки
//      Номер редакции
//
[assembly: AssemblyVersion("20.0.0.0")]
[assembly: AssemblyFileVersion("20.0.0.0")]

[assembly: InternalsVisibleTo("Program.Tests")]
