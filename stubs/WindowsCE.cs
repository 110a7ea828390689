// The handheld framework's namespace, named by two using lines in src/; nothing in it is used.
namespace Microsoft.WindowsCE.Forms
{
}
