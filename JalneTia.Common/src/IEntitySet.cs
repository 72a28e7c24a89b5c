/*
 * Non-generic entity collection: enumerable, typed through EntityType, with clear, attach, detach,
 * add and remove.
 */
using System;
using System.Collections;

namespace JalneTia
{
    public interface IEntitySet : IEnumerable
	{
		Type EntityType { get; }

		void Clear();

		void Attach( Entity entity );

		void Detach( Entity entity );

		void Add( Entity entity );

		void Remove( Entity entity );
	}
}
