// Stand-in for FlexRadio's FlexLib device library, which no package registry serves: it declares
// the namespace that Form1.cs names and nothing else, since nothing from it is called.
namespace FlexLib
{
}
