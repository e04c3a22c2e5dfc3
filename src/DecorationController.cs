/*
 * A decoration booth that builds its buff components from its template. InitializeBufferList
 * destroys any earlier buffers and loads the shared DecorationBuff template list once. It then
 * maps each reference in Template.buffs to a component type and adds that component to this
 * GameObject with its template, buff type and the decoration's buff radius. Finally it initializes
 * each buffer and records a BuffDescription for it. After Initialize each buffer runs on its own,
 * through update registration or booth events.
 */
using System;
using System.Collections.Generic;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.buff.type;
using BelmeZa;
using BelmeZa.Extension.Unity;

public class DecorationController : BoothController
{
	/// <summary>
	/// Static cache shared by every decoration, loaded on the first call and reused afterwards.
	/// </summary>
	private static List<DecorationBuff> BuffTemplateList;
	public new DecorationBooth Template => (DecorationBooth)base.Template;

	public List<AbstractDecorationBuffer> BufferList { get; private set; }


	public void InitializeBufferList()
	{
		if (BufferList != null)
		{
			// Old buffer components are destroyed first so that repeated calls do not stack
			// duplicate buffers.
			BufferList.ForEach(Destroy);
		}

		if (BuffTemplateList == null)
		{
			BuffTemplateList = TemplateManager.Instance.GetTemplateList<DecorationBuff>();
		}

		// A template without buffs gets an empty list and is still marked up to date.
		if (Template.buffs == null)
		{
			BufferList = new List<AbstractDecorationBuffer>();
			mBuffDescriptionUpToDate = true;

			return;
		}

		BufferList = Template.buffs.CreateListNonNull(buffReferenceId =>
		                                              {
			                                              // Templates are matched by referenceIdentifier; a
			                                              // disabled template or an unmapped buff type returns
			                                              // null, so that reference gets no buffer.
			                                              var bufferTemplate = BuffTemplateList.Find(template => template.referenceIdentifier == buffReferenceId);
			                                              if (!bufferTemplate.enabled)
			                                              {
				                                              return null;
			                                              }

			                                              var buffType = (EDecorationBuff)bufferTemplate.buffType;
			                                              var componentType = GetBufferComponentType(buffType);

			                                              if (componentType == null)
			                                              {
				                                              return null;
			                                              }

			                                              var buffer = (AbstractDecorationBuffer)gameObject.AddComponent(componentType);
			                                              buffer.Template = bufferTemplate;
			                                              buffer.Type = buffType;
			                                              // Every buffer of one decoration shares the same
			                                              // buffRadius.
			                                              buffer.Radius = Template.buffRadius;

			                                              return buffer;
		                                              });

		// Initialize runs only after the whole list exists, and each buffer adds its description
		// with the template value narrowed to float.
		BufferList.ForEach(buffer =>
		                   {
			                   buffer.Initialize();
			                   mBuffDescriptionList.Add(new BuffDescription(buffer.Type, (float)buffer.Template.value, buffer.Template.interval, buffer.Template.nameLocalizationId));
		                   });
		mBuffDescriptionUpToDate = true;
	}

	/// <summary>
	/// Several buff types share one buffer class, which tells them apart by Type and Template; any
	/// unlisted type maps to null and is skipped.
	/// </summary>
	private static Type GetBufferComponentType(EDecorationBuff aBuffType)
	{
		switch (aBuffType)
		{
			case EDecorationBuff.CreateHype:
				return typeof(HypeBuffer);

			case EDecorationBuff.SuperfanHealing:
				return typeof(SuperfanHealingBuffer);

			case EDecorationBuff.ExtraExperience:
			case EDecorationBuff.ExtraConCash:
			case EDecorationBuff.ExtraLoot:
				return typeof(BoothMerchantBuffer);

			case EDecorationBuff.RepairSpeed:
				return typeof(BoothHealthBuffer);

			case EDecorationBuff.ToiletCapacity:
			case EDecorationBuff.FacilityTaskSpeed:
			case EDecorationBuff.GarbageBinCapacity:
				return typeof(BoothTypeBuffer);

			case EDecorationBuff.AttractAttendee:
				return typeof(BoothThemeBuffer);

			default:
				return null;
		}
	}
}
