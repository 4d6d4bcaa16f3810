// Namespace LogTranslate.cs imports; none of its types is used.
namespace CommLib.Message { }
