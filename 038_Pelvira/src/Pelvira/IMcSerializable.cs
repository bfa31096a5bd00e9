/*
 * A pair of hooks that save and restore an object through McSerializationInfo, each returning an
 * hresult.
 */
namespace Pelvira
{

public interface IMcSerializable
{
	hresult 
	OnMcSerialization 
		(
		McSerializationInfo info
		);
	hresult 
	OnMcDeserialization 
		(
		McSerializationInfo info
		);
	}
}
