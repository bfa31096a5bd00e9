using Pelvira;
namespace PeldeNor.AnimationCore
{
    /// <summary>
    /// Contract a drawing must meet for its 3D animation to be played; write returns an hresult
    /// status instead of throwing, so callers must check it.
    /// </summary>
    public interface IDocumentAnimationData
    {
        /// <summary> Дескриптор (хэндл) документа</summary>
        long Handle { get; }


        /// <summary> Имя документа</summary>
        string Name { get; }


        /// <summary> Является ли данный документ - proxy </summary>
        bool IsItProxy { get; }


        /// <summary> Является ли данный документ - AssemblyScheme </summary>
        bool IsItAssemblyScheme { get; }


        /// <summary> Данные для анимации</summary>
        AnimationData Data { get; }


        /// <summary> Передача данных для анимации через поток</summary>
        hresult write(McStream stream);
    }
}
