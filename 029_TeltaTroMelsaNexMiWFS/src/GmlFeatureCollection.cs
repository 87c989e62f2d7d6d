/*
 * Read-only, forward-only feature collection over a GML stream. Subclasses supply an enumerator
 * whose MoveNext asks the subclass to parse the next feature until it gets null. Every mutating
 * IFeatureCollection member throws NotSupportedException, and Clear does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.MiWFS
{
	public abstract class GmlFeatureCollection : IFeatureCollection
	{
		private GmlFeatureEnumerator _featEnum;
		protected abstract GmlFeatureEnumerator GetGmlFeatureEnumerator();

		public string Alias { get; set; }

		public Envelope Envelope { get; set; }

		public Columns Columns { get; set; }

		bool IFeatureCollection.Contains(Feature feature)
		{
			throw new NotSupportedException("TeltaTro.Data.ContainsNotSupported");
		}

		void IFeatureCollection.Add(Feature feature)
		{
			throw new NotSupportedException("TeltaTro.Data.AddFeatureNotSupported");
		}

		void IFeatureCollection.Add(IFeatureCollection features)
		{
			throw new NotSupportedException("TeltaTro.Data.AddFeatureCollectionNotSupported");
		}

		void IFeatureCollection.Remove(Feature feature)
		{
			throw new NotSupportedException("TeltaTro.Data.RemoveFeatureNotSupported");
		}

		void IFeatureCollection.Remove(IFeatureCollection features)
		{
			throw new NotSupportedException("TeltaTro.Data.RemoveFeatureCollectionNotSupported");
		}

		public IFeatureEnumerator GetFeatureEnumerator()
		{
			// The enumerator is created once and cached, so every foreach and caller shares the
			// same position in the stream; it is never restarted.
			return _featEnum ?? (_featEnum = GetGmlFeatureEnumerator());
		}

		void IFeatureCollection.Clear()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return GetFeatureEnumerator();
		}

		public virtual void Dispose()
		{
			if (_featEnum != null)
			{
				_featEnum.Dispose();
				// Clearing the cache means a later GetFeatureEnumerator call builds a fresh
				// enumerator.
				_featEnum = null;
			}
		}
	}

	public abstract class GmlFeatureEnumerator : IFeatureEnumerator
	{
		Feature _feature;

		protected abstract Feature ParseFeature();

		public Feature Current => _feature;

		public bool SkipGeometry { get; set; }

		public void Reset()
		{
			throw new NotSupportedException("TeltaTro.Data.ResetNotSupported");
		}
		object IEnumerator.Current => Current;

		public bool MoveNext()
		{
			_feature = ParseFeature();
			// A null result from ParseFeature ends the iteration and leaves Current null.
			return _feature != null;
		}

		public IEnumerator GetEnumerator()
		{
			// Returns itself, so enumerating it a second time continues from where it stopped.
			return this;
		}

		public abstract void Dispose();
	}
}
