// Stand-in for GallaTor, the maker's data framework: what a repository takes from the container.
using GallaTor.Mapping;

namespace GallaTor.Data.Repositories;

public interface IRepositoryServicesAggregate
{
    /// <summary>
    /// The provider of the container scope, where each database's worker is found by its name.
    /// </summary>
    IServiceProvider ServiceProvider { get; }

    IMapper Mapper { get; }
}

public sealed class RepositoryServicesAggregate(IServiceProvider serviceProvider, IMapper mapper) : IRepositoryServicesAggregate
{
    public IServiceProvider ServiceProvider { get; } = serviceProvider;

    public IMapper Mapper { get; } = mapper;
}
